/*
 * Places parked vehicles, the power-up and the parking checker on randomly chosen parking spots,
 * tracking which spots are occupied through each spot's Taken flag. LoadVehicles groups vehicle
 * transforms by type from their tags, and Start, once all assets are loaded, groups the scene's
 * ParkingSpot objects by type, hides them and renames them. Both must have run before SortVehicles
 * or the space getters, because those index the two dictionaries by type. SortVehicles leaves
 * vehicles near the player in place while the GameManager is enabled and moves the rest to free
 * spots away from the player. It then repositions the parking checker and resets the power-up.
 * VehiclesCutHalf deactivates about half the vehicles at once, while VehiclesRestoreHalf only
 * defers their reactivation to the next sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class VehicleSorter : AlrorioSingleton<VehicleSorter>
{
	#region Variables (private)

    /// <summary>
    /// Holds the vehicles of each type, each paired with the spot it occupies (null until its first
    /// sort). LoadVehicles fills it, and a second LoadVehicles call would throw because Add rejects
    /// a key that is already present.
    /// </summary>
    public Dictionary<VehicleType, ObjectSpacePair[]> AllVehicles = new Dictionary<VehicleType, ObjectSpacePair[]>();
    /// <summary>
    /// A vehicle closer than this to the player's vehicle keeps its spot during a sort. A spot
    /// closer than this is never picked for a moved vehicle or for the player vehicle space.
    /// </summary>
    const float MIN_MOVE_DIST = 45f;
    /// <summary>
    /// Groups parking spots by their ParkingSpotType. It is filled once, after all assets have
    /// loaded.
    /// </summary>
    readonly Dictionary<VehicleType, ParkingSpot[]> _allParkingSpaces = new Dictionary<VehicleType, ParkingSpot[]>();
    /// <summary>
    /// VehiclesRestoreHalf sets this flag, and RestoreVehicles clears it once no inactive vehicle
    /// is left.
    /// </summary>
    bool _restoreVehicles;

    /// <summary>
    /// Each of these pairs is created on first use and remembers the spot its object holds, so the
    /// next request can free that spot.
    /// </summary>
    ObjectSpacePair _powerUpSpace;
    ObjectSpacePair _playerVehicleSpace;
    ObjectSpacePair _parkingCheckerSpace;

	#endregion

	#region Methods (private)

    void Start()
    {
        // Waits until every asset is loaded so that FindObjectsOfType sees all the spots.
        AlrorioSingleton<GameManager>.I.AllAssetsLoaded += () =>
        {
            var spots = FindObjectsOfType<ParkingSpot>();

            foreach (var vehicleType in GetEnumValues<VehicleType>())
            {
                _allParkingSpaces.Add(vehicleType, spots.Where(ps => ps.ParkingSpotType == vehicleType).ToArray());
            }
            var index = 0;
            // Hides every spot and numbers them across all types in dictionary order, giving names
            // such as "Space: 0" and "Space: 1".
            foreach (var ps in _allParkingSpaces.Values.SelectMany(transformsArray => transformsArray))
            {
                ps.renderer.enabled = false;
                ps.name = "Space: " + index++;
            }
        };
    }

    public void SortVehicles()
    {
        // Runs any pending restore first, so the reactivated vehicles get spots in this same sort.
        if (_restoreVehicles)
            RestoreVehicles();
        foreach (var vehicleType in GetEnumValues<VehicleType>())
            for (var i = 0; i < AllVehicles[vehicleType].Length; i++)
            {
                var vehicle = AllVehicles[vehicleType][i];

                // While the GameManager is enabled, a placed vehicle within 45 units of the player
                // keeps its spot and marks it taken again. A vehicle with no spot is always moved.
                if (AlrorioSingleton<GameManager>.I.enabled && WithinMinMoveDistance(vehicle.VehicleT) && vehicle.SpotSittingOn != null)
                {
                    vehicle.SpotSittingOn.Taken = true;
                    continue;
                }
                // Frees the old spot first, so it can be picked again in this same pass.
                if (vehicle.SpotSittingOn != null)
                    vehicle.SpotSittingOn.Taken = false;
                // Only free spots of this type that are at least MIN_MOVE_DIST from the player
                // qualify, and Rand chooses among them.
                vehicle.SpotSittingOn = _allParkingSpaces[vehicleType].Where(ps => !ps.Taken && !WithinMinMoveDistance(ps.ThisT)).Rand();
                vehicle.SpotSittingOn.Taken = true;
                var rb = vehicle.VehicleT.rigidbody;
                rb.isKinematic = false;
                // Clears any leftover motion so the vehicle does not keep moving after it is
                // placed.
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;
                rb.isKinematic = false;
                // Adds an offset of up to ±0.25 on x and z. For example, Random.value 0.9 gives
                // (0.9 − 0.5) × 0.5 = 0.2.
                vehicle.VehicleT.position = vehicle.SpotSittingOn.ThisT.position + new Vector3(Random.value - 0.5f, 0, Random.value - 0.5f) * 0.5f;
                vehicle.VehicleT.rotation = vehicle.SpotSittingOn.ThisT.rotation;
                // Adds up to ±2.5 degrees of yaw, and then there is an even chance the vehicle is
                // turned to face the other way.
                vehicle.VehicleT.Rotate(0, (Random.value - 0.5f) * 5f, 0);

                if (Random.value > 0.5f)
                    vehicle.VehicleT.Rotate(0, 180, 0);
            }
        // Runs after every vehicle is placed, so the checker's pick sees their spots as taken.
        UpdateParkingCheckerSpace();
        AlrorioSingleton<PowerUpCollider>.I.ResetPowerup();
    }

    static bool WithinMinMoveDistance(Transform vehicle)
    {
        // Returns true when the transform is less than 45 units in a straight line from the
        // player's current vehicle.
        return Vector3.Distance(vehicle.position, AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisT.position) < MIN_MOVE_DIST;
    }

    static IEnumerable<T> GetEnumValues<T>()
    {
        // Yields every declared value of T in order, for example Car and then Bus for VehicleType.
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    public void LoadVehicles(GameObject root)
    {
        // Counts as a vehicle only a rigidbody whose transform's direct parent is named _Vehicles.
        var allTransforms = root.GetComponentsInChildren<Rigidbody>().Select(r => r.transform).Where(t => t.parent.name == "_Vehicles").ToArray();
        // A vehicle joins every type whose name appears in its tag. A tag containing neither name
        // puts the vehicle in no group.
        foreach (var vehicleType in GetEnumValues<VehicleType>())
            AllVehicles.Add(vehicleType, allTransforms.Where(t => t.tag.Contains(vehicleType.ToString())).Select(t => new ObjectSpacePair(t, null)).ToArray());
    }

    public void VehiclesCutHalf()
    {
        // Uses half of all vehicles, rounded. For example, 7 vehicles gives RoundToInt(3.5) = 4.
        var numSpaces = Mathf.RoundToInt(AllVehicles.Values.Sum(v => v.Length) * 0.5f);
        var vehiclesCut = 0;
        // Walks the active vehicles in type order and deactivates them until numSpaces of them
        // have been cut.
        foreach (var vehicle in AllVehicles.Values.SelectMany(tArray => tArray).Where(t => t.VehicleT.gameObject.activeSelf))
        {
            vehicle.VehicleT.gameObject.SetActive(false);
            if (++vehiclesCut >= numSpaces)
                break;
        }
    }
    void RestoreVehicles()
    {
        // Uses the same half count as VehiclesCutHalf.
        var numSpaces = Mathf.RoundToInt(AllVehicles.Values.Sum(v => v.Length) * 0.5f);
        var vehiclesCut = 0;
        foreach (var vehicle in AllVehicles.Values.SelectMany(tArray => tArray).Where(t => !t.VehicleT.gameObject.activeSelf))
        {
            vehicle.VehicleT.gameObject.SetActive(true);
            // Returns once more than numSpaces vehicles have been reactivated, which leaves the
            // flag set for the next sort. If the inactive vehicles run out first, the loop ends
            // and the flag is cleared.
            if (++vehiclesCut > numSpaces)
                return;
        }
        _restoreVehicles = false;
    }

    public void VehiclesRestoreHalf()
    {
        // Only sets the flag; the vehicles come back at the start of the next SortVehicles.
        _restoreVehicles = true;
    }

    public Transform GetPowerupSpace()
    {
        // The first call wraps the power-up transform in a pair. Each later call frees the
        // previously held spot before picking a new one.
        if (_powerUpSpace == null)
            _powerUpSpace = new ObjectSpacePair(AlrorioSingleton<PowerUpCollider>.I.ThisT, null);
        else
            _powerUpSpace.SpotSittingOn.Taken = false;

        // Any free spot of any type qualifies, with no limit on its distance from the player.
        _powerUpSpace.SpotSittingOn = _allParkingSpaces.Values.SelectMany(psArray => psArray).Where(ps => !ps.Taken).Rand();
        _powerUpSpace.SpotSittingOn.Taken = true;
        return _powerUpSpace.SpotSittingOn.ThisT;
    }

    public Transform GetPlayerVehicleSpace(VehicleType parkingSpaceType)
    {
        // After the first call, the earlier spot is freed before the new one is picked.
        if (_playerVehicleSpace == null)
            _playerVehicleSpace = new ObjectSpacePair(AlrorioSingleton<PowerUpCollider>.I.ThisT, null);
        else
            _playerVehicleSpace.SpotSittingOn.Taken = false;

        // Only free spots of the requested type that are at least MIN_MOVE_DIST from the player's
        // current vehicle qualify.
        _playerVehicleSpace.SpotSittingOn = _allParkingSpaces[parkingSpaceType].Where(ps => !ps.Taken && !WithinMinMoveDistance(ps.ThisT)).Rand();
        _playerVehicleSpace.SpotSittingOn.Taken = true;
        return _playerVehicleSpace.SpotSittingOn.ThisT;
    }
    public void UpdateParkingCheckerSpace()
    {
        // Keeps the previous spot so it can be freed after the new pick, which means it cannot be
        // picked this time.
        ParkingSpot oldSpot = null;
        if (_parkingCheckerSpace == null)
            _parkingCheckerSpace = new ObjectSpacePair(AlrorioSingleton<ParkingChecker>.I.ThisT, null);
        else
            oldSpot = _parkingCheckerSpace.SpotSittingOn;

        // Picks among spots of the player's current vehicle type that are not taken. The old spot,
        // where the car may have just parked, is freed only after the pick.
        _parkingCheckerSpace.SpotSittingOn = _allParkingSpaces[AlrorioSingleton<Player>.I.CurrentPlayerVehicleEnum].Where(ps => !ps.Taken).Rand();
        _parkingCheckerSpace.SpotSittingOn.Taken = true;
        if (oldSpot != null)
            oldSpot.Taken = false;
        // Places the checker 0.3 units above the spot, aligned with the spot's rotation.
        AlrorioSingleton<ParkingChecker>.I.ThisT.position = _parkingCheckerSpace.SpotSittingOn.ThisT.position + new Vector3(0, 0.3f, 0);
        AlrorioSingleton<ParkingChecker>.I.ThisT.rotation = _parkingCheckerSpace.SpotSittingOn.ThisT.rotation;
    }

	#endregion
}

/// <summary>
/// Links a transform to the ParkingSpot it occupies. SpotSittingOn stays null until a spot is
/// assigned, and the sorter marks that spot Taken while the pair holds it.
/// </summary>
public class ObjectSpacePair
{
    public Transform VehicleT;

    public ParkingSpot SpotSittingOn;

    public ObjectSpacePair(Transform vehicleT, ParkingSpot spotSittingOn)
    {
        VehicleT = vehicleT;
        SpotSittingOn = spotSittingOn;
    }
}
