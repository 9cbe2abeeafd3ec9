/*
 * Wraps one drivable vehicle: it caches its physics, renderer, control and damage components,
 * parks itself off-map when unused, and reports crashes to the score and game managers. Enabling
 * it hands control to the player by turning on input and physics and re-anchoring the camera.
 * Disabling it freezes the body and forces full brake.
 */
using System.Collections;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerVehicle : Alrorio
{
	[SerializeField] public Transform CamPositionT;
	[SerializeField] public Transform CamFlyPositionT;
	public Rigidbody ThisR { get; private set; }
	public Renderer ThisRen { get; private set; }
	public CarControl CControl { get; private set; }
	public CarDamage CarDamage { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		// Both anchors are required because SetFlyCamCamera parents the camera to one of them.
		if (CamPositionT == null || CamFlyPositionT == null)
			throw new Exception(this + " " + "CameraPositionT || CamFlyPositionT");
		CarDamage = GetComponent<CarDamage>();
		CControl = GetComponent<CarControl>();
		ThisR = rigidbody;
		ThisRen = GetComponentInChildren<Renderer>();
		// Starts off; Player.SetVehicle enables only the current one.
		enabled = false;
		CarDamage.bounceSpeed = 0;
	}

	public void Reset()
	{
		// Velocities are only set on non-kinematic bodies, and vehicles are kinematic after
		// OnDisable.
		if (!ThisR.isKinematic)
		{
			ThisR.velocity = Vector3.zero;
			ThisR.angularVelocity = Vector3.zero;
		}
		// The current vehicle goes to its VehicleType spawn space, raised 0.1 so it drops onto it.
		// Every other vehicle is moved far away to x = 100000.
		if (AlrorioSingleton<Player>.I.CurrentPlayerVehicle == this)
		{
			var t = AlrorioSingleton<VehicleSorter>.I.GetPlayerVehicleSpace(AlrorioSingleton<Player>.I.CurrentPlayerVehicleEnum);
			ThisT.position = t.position + SpaceDropAmount;
			ThisT.rotation = t.rotation;
			CamPositionT.localEulerAngles = Vector3.zero;
		}
		else
			ThisT.position = new Vector3(100000, 0, 0);
	}

	public Color CarColor
	{
		// Reads the second material, so the renderer needs at least two.
		get { return ThisRen.materials[1].color; }
		set
		{
			ThisRen.materials[1].color = value;
		}
	}

	private Vector3 SpaceDropAmount
	{
		get { return new Vector3(0, .1f, 0); }
	}

	void OnEnable()
	{
		Debug.Log(name + " ON");
		CControl.readUserInput = true;
		ThisR.isKinematic = false;
		AlrorioSingleton<Player>.I.SetFlyCamCamera();
	}

	void OnDisable()
	{
		Debug.Log(name + " OFF");
		ThisR.isKinematic = true;
		CControl.readUserInput = false;
		CControl.motorInput = 0;
		CControl.brakeInput = 1;
		CControl.gearInput = 0;
	}

	void OnCollisionEnter(Collision c)
	{
		// Example: relative speed 10 counts as 20 against a vehicle and 12 against a map obstacle.
		int cLayer = 1 << c.collider.gameObject.layer;

		if ((cLayer & GameManager.LM_VEHICLES) > 0)
		{
			AlrorioSingleton<ScoreManager>.I.CrashTimes++;
			AlrorioSingleton<GameManager>.I.OnCollide(c.relativeVelocity.magnitude * 2);
		}
		else if ((cLayer & GameManager.LM_MAP_OBSTACLE) > 0)
		{
			AlrorioSingleton<ScoreManager>.I.CrashTimes++;
			AlrorioSingleton<GameManager>.I.OnCollide(c.relativeVelocity.magnitude * 1.2f);
		} 
	}

	public void Repair()
	{
		StartCoroutine(CR_Repair(.1f));
	}

	IEnumerator CR_Repair(float time)
	{
		// The argument sets bounceSpeed rather than a duration: 0.1 for three seconds, then back
		// to 0.
		CarDamage.bounceSpeed = time;
		yield return new WaitForSeconds(3f);
		CarDamage.bounceSpeed = 0;
	}
}
