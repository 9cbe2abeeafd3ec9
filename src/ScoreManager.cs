/*
 * Holds the round's score, current damage and event counters. Change callbacks fire whenever score
 * or damage is assigned, even if the value is the same.
 */
using UnityEngine;

public class ScoreManager : AlrorioSingleton<ScoreManager>
{
	public delegate void ScoreHandle();

	private float _cnt;
	private float _damages;

	public ScoreHandle OnScoreChange;
	public ScoreHandle OnDamagesChange;

	public float DamagesTotal;

	public int PowerupTimes;
	public int CrashTimes;
	public int ParkTimes;

	public float Cnt
	{
		get { return _cnt; }
		set
		{
			_cnt = value;
			if (OnScoreChange != null)
				OnScoreChange();
		}
	}

	public float Damages
	{
		get { return _damages; }
		set
		{
			// Only increases are counted: Damages going from 10 to 25 adds 15 to DamagesTotal, and
			// going from 25 to 0 adds nothing.
			DamagesTotal += Mathf.Clamp(value - _damages, 0, float.PositiveInfinity);
			_damages = value;
			if (OnDamagesChange != null)
				OnDamagesChange();
		}
	}

	public void Reset()
	{
		Cnt = 0;
		Damages = 0;
		CrashTimes = 0;
		ParkTimes = 0;
		PowerupTimes = 0;
		DamagesTotal = 0;
	}
}
