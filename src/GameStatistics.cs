using System;
using UnityEngine;

public class GameStatistics : MonoBehaviour
{
	public static GameStatistics instance;
	/// <summary>
	/// Points for each grid part that the last pulse reached.
	/// </summary>
	public int SizeBonusPerGridPart = 10;

	public int Score { get; private set; }

	public int HealthBonus
	{
		get
		{
			Core core = SpaceStation.instance.Core;
			return core ? Convert.ToInt32(core.Hitpoints) : 0;
		}
	}

	public int SpaceStationSizeBonus
	{
		get { return SizeBonusPerGridPart * SpaceStation.instance.AllGridParts.Count; }
	}

	public int EnergyBonus
	{
		get { return Convert.ToInt32(EnergyBank.instance.Energy); }
	}

	public void AddScore(int score)
	{
		Score += score;
	}

	/// <summary>
	/// Hands the score to Kongregate's statistics in the web page that hosts the game.
	/// </summary>
	public void SubmitToKongregate()
	{
		Application.ExternalCall("kongregate.stats.submit", "Score", Score);
	}

	void Awake()
	{
		instance = this;
	}
}
