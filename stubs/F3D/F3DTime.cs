// Stand-in for the Forge3D effects package's timers (F3DTime), written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class F3DTime : MonoBehaviour
{
	private class Timer
	{
		public int Id;
		public float Rate;
		public float Next;
		public Action Callback;
	}

	public static F3DTime time;
	private List<Timer> _Timers = new List<Timer>();
	private int _LastId;

	/// <summary>
	/// Calls back every rate seconds of game time until RemoveTimer; ids start at 1.
	/// </summary>
	public int AddTimer(float rate, Action callback)
	{
		_Timers.Add(new Timer { Id = ++_LastId, Rate = rate, Next = Time.time + rate, Callback = callback });
		return _LastId;
	}

	public void RemoveTimer(int id)
	{
		_Timers.RemoveAll(t => t.Id == id);
	}

	void Awake()
	{
		time = this;
	}

	void Update()
	{
		foreach (Timer timer in _Timers.ToArray())
		{
			if (Time.time >= timer.Next && _Timers.Contains(timer))
			{
				timer.Next += timer.Rate;
				timer.Callback();
			}
		}
	}
}
