/*
 * Owns the player's vehicles and the fly-camera budget. Once GameManager reports all assets
 * loaded, it collects the vehicles, sorts them into VehicleType order and selects the car.
 * Player's own enabled state is mirrored onto the current vehicle, so turning Player on or off
 * starts or stops driving. Each frame Update drains or refills FlyCamTime and toggles InFlyCam on
 * Shift, and the InFlyCam setter moves the camera between the vehicle's two anchors.
 */
using System;
using System.Linq;
using UnityEngine;

public class Player : AlrorioSingleton<Player>
{
	[HideInInspector] public PlayerVehicle CurrentPlayerVehicle;
	[SerializeField] public PlayerVehicle[] Vehicles;
	
	private bool _inFlyCam;
	public VehicleType CurrentPlayerVehicleEnum;

	public const float MAX_FLY_CAM_TIME = 5;
	public const float MIN_FLY_CAM_ACTIVATION_TIME = 1;
	public float FlyCamTime { get; set; }

	public const float FLY_CAM_REGEN = .3f;

	/// <summary>
	/// Stays disabled until GameLoop or similar turns it on. Vehicles are only collected once all
	/// assets have loaded, and put in VehicleType order by their tags.
	/// </summary>
	void Start()
	{
		enabled = false;
		AlrorioSingleton<GameManager>.I.AllAssetsLoaded += () =>
		{
			// Each tag must name a VehicleType member or Enum.Parse throws. Sorting by the parsed
			// value lets SetVehicle index the array with (int)type.
			Vehicles = FindObjectsOfType<PlayerVehicle>().OrderBy(v => Enum.Parse(typeof(VehicleType), v.tag)).ToArray();
			SetVehicle(VehicleType.Car);
		};
	}

	/// <summary>
	/// Vehicles is indexed by the VehicleType value.
	/// </summary>
	public bool SetVehicle(VehicleType type)
	{
		if (CurrentPlayerVehicle != null)
		{
			CurrentPlayerVehicle.enabled = false;
		}
		CurrentPlayerVehicle = Vehicles[(int) type];
		CurrentPlayerVehicleEnum = type;
		// The new vehicle takes Player's enabled flag, so switching while Player is off leaves the
		// vehicle off too.
		CurrentPlayerVehicle.enabled = enabled;
		AlrorioSingleton<ParkingChecker>.I.UpdateParkingSpotGui();
		return true;
	}

	public void Reset()
	{
		// The setter only moves the camera if fly mode was actually on.
		InFlyCam = false;
		foreach (var vehicle in Vehicles)
			vehicle.Reset();
		FlyCamTime = MAX_FLY_CAM_TIME;
	}

	void OnEnable()
	{
		if (CurrentPlayerVehicle != null)
		{
			CurrentPlayerVehicle.enabled = true;
		}
	}

	void OnDisable()
	{
		if (CurrentPlayerVehicle != null)
		{
			CurrentPlayerVehicle.enabled = false;
		}
	}

	void Update()
	{
		// InFlyCam is read once here, so a Shift press that leaves fly mode cannot re-enter it in
		// the same frame.
		if (InFlyCam)
		{
			if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
			{
				InFlyCam = false;
			}
			// The budget only drains in Time Trial; other modes may fly indefinitely.
			if (AlrorioSingleton<GameManager>.I.GameMode == GameModes.TimeTrial)
				FlyCamTime -= Time.deltaTime;
			if (FlyCamTime <= 0)
			{
				InFlyCam = false;
				FlyCamTime = 0;
			}
			AlrorioSingleton<PHud>.I.UpdateFlyCamSlider();
			AlrorioSingleton<PHud>.I.UpdateFlyCamSliderColor(Color.green);
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
			{
				if (FlyCamTime > MIN_FLY_CAM_ACTIVATION_TIME)
				{
					InFlyCam = true;
				}
			}
			// Refill runs at 0.3 per second. From an empty budget it takes about 3.3 s to pass the
			// 1 s activation threshold and about 16.7 s to reach the 5 s maximum.
			if (FlyCamTime < MAX_FLY_CAM_TIME)
			{
				FlyCamTime += Time.deltaTime*FLY_CAM_REGEN;
				AlrorioSingleton<PHud>.I.UpdateFlyCamSlider();
			}
			AlrorioSingleton<PHud>.I.UpdateFlyCamSliderColor(FlyCamTime > MIN_FLY_CAM_ACTIVATION_TIME ? Color.cyan : Color.red);
		}
		// This is checked after both branches, so during the power-up the budget is topped up
		// every frame and yellow overrides the colour set above.
		if (PuMoreFlyCamTime.InfiniteFlyTime)
		{
			FlyCamTime = MAX_FLY_CAM_TIME;
			AlrorioSingleton<PHud>.I.UpdateFlyCamSlider();
			AlrorioSingleton<PHud>.I.UpdateFlyCamSliderColor(Color.yellow);
		}
	}

	public bool InFlyCam
	{
		get { return _inFlyCam; }
		set 
		{ 
			if (_inFlyCam == value)
				return;
			_inFlyCam = value;
			SetFlyCamCamera();
		}
	}

	public void SetFlyCamCamera()
	{
		// Dereferences CurrentPlayerVehicle, so a vehicle must already be selected.
		if (_inFlyCam)
		{
			//Camera
			AlrorioSingleton<CameraManager>.I.ThisT.parent = CurrentPlayerVehicle.CamFlyPositionT;

			if (AlrorioSingleton<GameLoop>.I.enabled)
			{
				AlrorioSingleton<GameManager>.I.PlayBombSound(2);
				AlrorioSingleton<CameraManager>.I.CamFreeView.enabled = false;
			}
		}
		else
		{
			//Camera
			AlrorioSingleton<CameraManager>.I.ThisT.parent = CurrentPlayerVehicle.CamPositionT;

			if (AlrorioSingleton<GameLoop>.I.enabled)
			{
				AlrorioSingleton<GameManager>.I.PlayBombSound(1.8f);
				AlrorioSingleton<CameraManager>.I.CamFreeView.enabled = true;
			}
		}
		AlrorioSingleton<CameraManager>.I.ZeroCam();
		Debug.Log("Fly cam: " + CurrentPlayerVehicle.name + " " + _inFlyCam);
	}
}
