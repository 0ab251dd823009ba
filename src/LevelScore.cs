/*
 * Shows the end-of-level score panel and counts up three bonuses in turn (health, station size,
 * then energy), each added to the score when its count finishes. Activate is a coroutine that
 * waits, precomputes per-second rates and enters the first counting state. Update advances the
 * count while the state is below Idle and redraws the texts every frame. After the energy bonus,
 * the score is submitted and the panel waits at Idle, offering Continue, or Restart once the game
 * is over.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelScore : MonoBehaviour 
{
	public GameObject LevelScorePanelVisual;
	public GameObject ContinueButton, RestartButton;
	public float AddScoreDuration = 3.0f;
	public float MinAudioInterval = 0.1f;

	public Text InfoText, Score, HealthBonus, SizeBonus, EnergyBonus, TotalScore;
	private eScorePanelState _State;
	private float _ScoreCounter;
	private float _HealthBonusScoreIncrement = 0;
	private float _SizeBonusScoreIncrement = 0;
	private float _EnergyBonusScoreIncrement = 0;
	private float _ScoreTimer = 0;
	private float _LastAudioBeepTime = 0;
	private float _LastAudioScore = 0;

	/// <summary>
	/// Order matters: Update counts only while the state is below Idle, and UpdateGUI reveals later
	/// bonus labels by comparing state values.
	/// </summary>
	private enum eScorePanelState
	{
		Inactive = 0,
		AddingHealth = 1,
		AddingSize = 2,
		AddingEnergy = 3,
		Idle = 4,
		Buying = 5,
	}

	public IEnumerator Activate ()
	{
		// Waits 5 seconds when the base was destroyed, otherwise 2.
		yield return new WaitForSeconds( Game.instance.BaseDestroyed ? 5 : 2);

		// Pre-calculate score counter
		_HealthBonusScoreIncrement = Convert.ToSingle(GameStatistics.instance.HealthBonus) / AddScoreDuration;
		// Each rate is bonus per second over AddScoreDuration; for example, a 300 bonus over 3 s
		// gives 100 per second, so a frame at 60 fps adds about 1.67.
		_SizeBonusScoreIncrement = Convert.ToSingle(GameStatistics.instance.SpaceStationSizeBonus) / AddScoreDuration;
		_EnergyBonusScoreIncrement = Convert.ToSingle(GameStatistics.instance.EnergyBonus) / AddScoreDuration;

		Score.text = GameStatistics.instance.Score.ToString();
		TotalScore.text = Score.text;
		LevelScorePanelVisual.SetActive(true);
		_State = eScorePanelState.AddingHealth;
		// Zeroes the counter and timer and sets the beep clock to now, so the first beep waits at
		// least MinAudioInterval.
		ResetCounters();

		if (!Game.instance.BaseDestroyed)
		{
			if (Game.instance.GameOver)
			{
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.Victory );
			}
			else if (Game.instance.LevelComplete)
			{
				AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.LevelComplete );
			}
		}
	}

	/// <summary>
	/// Setting Inactive makes Update return early until Activate runs again.
	/// </summary>
	public void OnContinueButtonPressed()
	{
		LevelScorePanelVisual.SetActive(false);
		_State = eScorePanelState.Inactive;
		Game.instance.Resume();
	}

	public void OnRestartButtonPressed()
	{
		Application.LoadLevel("Game");
	}

	public void OnBuyEMPButtonPressed()
	{
	}

	public void OnBuyNukeButtonPressed()
	{
	}

	void Awake()
	{
		LevelScorePanelVisual.SetActive(false);
	}

	void Update()
	{
		if (_State == eScorePanelState.Inactive)
		{
			return;
		}
		else if (_State < eScorePanelState.Idle)
		{
			UpdateScoreCount();
		}

		UpdateGUI();
	}

	/// <summary>
	/// The label of the bonus being counted shows the running whole-number count, and the other
	/// labels show the full bonus; size and energy labels stay hidden until their turn.
	/// </summary>
	private void UpdateGUI()
	{
		SizeBonus.enabled = _State > eScorePanelState.AddingHealth;
		EnergyBonus.enabled = _State > eScorePanelState.AddingSize;

		HealthBonus.text = _State == eScorePanelState.AddingHealth ? ((int)_ScoreCounter).ToString() : GameStatistics.instance.HealthBonus.ToString();
		SizeBonus.text = _State == eScorePanelState.AddingSize ? ((int)_ScoreCounter).ToString() : GameStatistics.instance.SpaceStationSizeBonus.ToString();
		EnergyBonus.text = _State == eScorePanelState.AddingEnergy ? ((int)_ScoreCounter).ToString() : GameStatistics.instance.EnergyBonus.ToString();
		TotalScore.text = GameStatistics.instance.Score.ToString();

		// Continue appears at Idle while the game goes on; Restart replaces it when the game is
		// over.
		ContinueButton.SetActive(_State == eScorePanelState.Idle && !Game.instance.GameOver);
		RestartButton.SetActive(_State == eScorePanelState.Idle && Game.instance.GameOver);

		if (Game.instance.BaseDestroyed)
		{
			InfoText.text = "You fought bravely to the end.";
		}
		else if (Game.instance.GameOver)
		{
			InfoText.text = "You rule the universe!!!";
		}
		else if (Game.instance.LevelComplete)
		{	
			InfoText.text = "Level completed.";
		}
		else
		{
			InfoText.text = string.Empty;
		}
	}

	private void UpdateScoreCount()
	{
		_ScoreCounter += ScoreIncrement;
		_ScoreTimer += Time.deltaTime;

		// When the base was destroyed, the health and size bonuses count for only 0.5 s; the
		// energy bonus, and every other case, uses AddScoreDuration.
		float duration =  Game.instance.BaseDestroyed && (_State == eScorePanelState.AddingHealth || _State == eScorePanelState.AddingSize)  ? 0.5f : AddScoreDuration;
		if (_ScoreTimer > duration) // All counted
		{
			OnScoreCountFinished();
		}
		else if( Time.time - _LastAudioBeepTime > MinAudioInterval && _ScoreCounter - _LastAudioScore > 10f)
		{			
			_LastAudioBeepTime = Time.time;
			_LastAudioScore = _ScoreCounter;
			AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.ScoreBeep );
		}
	}

	/// <summary>
	/// Adds the finished bonus to the total and moves to the next state; the counters reset so the
	/// next bonus counts from zero, and the energy step also submits the score and ends at Idle.
	/// </summary>
	private void OnScoreCountFinished()
	{
		ResetCounters();
		
		AudioHandler.instance.PlayAudio( (int)AudioHandler.AudioClips.ScoreAdded );

		switch (_State)
		{
			case eScorePanelState.AddingHealth:
				GameStatistics.instance.AddScore( GameStatistics.instance.HealthBonus );
				_State = eScorePanelState.AddingSize;
				break;

			case eScorePanelState.AddingSize:
				GameStatistics.instance.AddScore( GameStatistics.instance.SpaceStationSizeBonus );
				_State = eScorePanelState.AddingEnergy;
				break;

			case eScorePanelState.AddingEnergy:
				GameStatistics.instance.AddScore( GameStatistics.instance.EnergyBonus );
				GameStatistics.instance.SubmitToKongregate();
				
				_State = eScorePanelState.Idle;
				break;
		}
	}

	/// <summary>
	/// This frame's counter growth: the current bonus's per-second rate times frame time, or zero
	/// outside the counting states.
	/// </summary>
	private float ScoreIncrement
	{
		get
		{
			switch (_State)
			{
				case eScorePanelState.AddingHealth:
					return _HealthBonusScoreIncrement * Time.deltaTime;

				case eScorePanelState.AddingSize:
					return _SizeBonusScoreIncrement * Time.deltaTime;

				case eScorePanelState.AddingEnergy:
					return _EnergyBonusScoreIncrement * Time.deltaTime;
					
				default:
					return 0;
			}
		}
	}

	private void ResetCounters()
	{
		_ScoreCounter = 0;
		_ScoreTimer = 0;
		_LastAudioBeepTime = Time.time;
		_LastAudioScore = 0;
	}
}
