/// <summary>
/// Parking spot entry recording which vehicle type fits it and whether it is taken.
/// </summary>
public class ParkingSpot : AlrorioList<ParkingSpot>
{
    public VehicleType ParkingSpotType;
    public bool Taken;
}
