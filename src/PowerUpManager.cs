/*
 * Holds the textures and particle systems that power-ups look up by id, and plays the pickup
 * sound. It also tracks running power-ups so they can be stopped when RunPowerUps is set to false.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpManager : AlrorioSingleton<PowerUpManager>
{
	[SerializeField] public Texture[] Textures;
	[SerializeField] public ParticleSystem[] ParticleSystems;
	[SerializeField] private AudioSource _hitPowerupSound;
	private bool _runPowerUps;
	
	protected override void Awake()
	{
		base.Awake();
		foreach (var ps in ParticleSystems)
		{
			ps.enableEmission = false;
		}
	}

	public void PlayPowerupSound()
	{
		_hitPowerupSound.Play();
	}

	public bool RunPowerUps
	{
		get
		{
			return _runPowerUps;
		}
		set
		{
			_runPowerUps = value;
			if (!_runPowerUps)
			{
				// A copy is iterated so the loop is unaffected if stopping a power-up removes it
				// from RunningPowerUps through OnEnd.
				foreach (var pu in RunningPowerUps.ToArray())
				{
					pu.ForceStopOnRoundEnd();
				}
			}
		} 
	}

	public List<PowerUp> RunningPowerUps = new List<PowerUp>();
}
