using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the levels: spawns each level's waves around the station and shows the score panel when
/// the level is cleared or the core is lost.
/// </summary>
public class Game : MonoBehaviour
{
	[System.Serializable]
	public class Level
	{
		public List<Wave> Waves;
	}

	public static Game instance;
	public List<Level> Levels;
	public LevelScore LevelScore;
	private int _Level;

	public bool Paused { get; private set; }
	public bool GameOver { get; private set; }
	public bool LevelComplete { get; private set; }
	public bool BaseDestroyed { get; private set; }

	public void OnBaseDestroyed()
	{
		BaseDestroyed = true;
		GameOver = true;
		Paused = true;
		StartCoroutine(LevelScore.Activate());
	}

	public void Resume()
	{
		LevelComplete = false;
		Paused = false;
		_Level++;
		StartLevel();
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		StartLevel();
	}

	void Update()
	{
		if (Paused)
			return;

		int ships = 0;
		foreach (Wave wave in GetComponentsInChildren<Wave>())
		{
			ships += wave.Ships.Length;
			if (wave.Ships.Length == 0)
				Destroy(wave.gameObject);
		}

		if (ships == 0)
		{
			LevelComplete = true;
			GameOver = _Level == Levels.Count - 1;
			Paused = true;
			StartCoroutine(LevelScore.Activate());
		}
	}

	private void StartLevel()
	{
		// Each wave comes from a random direction at its own spawn distance.
		foreach (Wave prefab in Levels[_Level].Waves)
		{
			float angle = Random.Range(0f, 2 * Mathf.PI);
			Vector3 position = prefab.SpawnDistance * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
			Wave wave = (Wave)Instantiate(prefab, position, Quaternion.identity);
			wave.transform.parent = transform;
		}
	}
}
