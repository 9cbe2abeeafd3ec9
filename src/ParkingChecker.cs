/*
 * Detects when the player's vehicle is parked in this spot and reports it through
 * GameManager.OnPark. Each frame while enabled, the vehicle must be closer than 1 unit, face
 * within 9 degrees of the spot's forward in either direction, and move slower than 0.9. The spot
 * also shows whichever of the bus and car renderers matches the player's vehicle type. It disables
 * itself in Awake, so other code must enable it.
 */
using UnityEngine;

public class ParkingChecker : AlrorioSingleton<ParkingChecker>
{

    [SerializeField]
    private Renderer _bus;

    [SerializeField]
    private Renderer _car;

    /// <summary>
    /// Overwritten on every CheckParking call, so values set in the inspector are not used as
    /// thresholds.
    /// </summary>
    [SerializeField]
    private float _angle;

    [SerializeField]
    private float _distance;

    private float _angleThreshold;
    private float _distThreshold;
    private float _speedThreshold;

    protected override void Awake()
    {
        base.Awake();
        enabled = false;
        _distThreshold = 1f;
        _angleThreshold = 9;
        _speedThreshold = 0.9f;
    }

    private void Update()
    {
        CheckParking();
        UpdateParkingSpotGui();
    }

    public void CheckParking()
    {
        _angle = Vector3.Angle(ThisT.forward, AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisT.forward);
        _distance = Vector3.Distance(AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisT.position, ThisT.position);
        if (_distance < _distThreshold)
        {
            // Either direction passes: 5 degrees or 175 degrees counts, since |175 - 180| = 5,
            // while 90 degrees does not.
            if (_angle < _angleThreshold || Mathf.Abs(_angle - 180) < _angleThreshold)
            {
                // OnPark is called on every frame in which all three conditions hold.
                if (AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisR.velocity.magnitude < _speedThreshold)
                    AlrorioSingleton<GameManager>.I.OnPark();
            }
        }
    }

    public void UpdateParkingSpotGui()
    {
        _car.enabled = AlrorioSingleton<Player>.I.CurrentPlayerVehicleEnum == VehicleType.Car;
        _bus.enabled = AlrorioSingleton<Player>.I.CurrentPlayerVehicleEnum == VehicleType.Bus;
    }

}
