/// <summary>
/// The two vehicle kinds, which key VehicleSorter's vehicle and spot groups.
/// </summary>
public enum VehicleType
{
    Car = 0,
    Bus = 1
}
