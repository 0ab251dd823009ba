// Stand-in for the Forge3D effects package's pool (F3DPool), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class F3DPool : MonoBehaviour
{
	public static F3DPool instance;
	private Dictionary<Transform, List<Transform>> _Spawned = new Dictionary<Transform, List<Transform>>();

	/// <summary>
	/// Reuses an inactive instance of the prefab, or makes one, then places and activates it.
	/// </summary>
	public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent)
	{
		List<Transform> spawned;
		if (!_Spawned.TryGetValue(prefab, out spawned))
			_Spawned[prefab] = spawned = new List<Transform>();
		spawned.RemoveAll(t => !t);

		Transform obj = spawned.Find(t => !t.gameObject.activeSelf);
		if (obj == null)
		{
			obj = ((GameObject)Instantiate(prefab.gameObject)).transform;
			spawned.Add(obj);
		}
		obj.parent = parent;
		obj.position = position;
		obj.rotation = rotation;
		obj.gameObject.SetActive(true);
		obj.SendMessage("OnSpawned");
		return obj;
	}

	public void Despawn(Transform obj)
	{
		obj.gameObject.SetActive(false);
	}

	void Awake()
	{
		instance = this;
	}
}
