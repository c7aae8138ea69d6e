/// <summary>
/// Names the two ways a bus can be parked: driven in forward or in reverse.
/// </summary>
public class ParkingLotType
{
    public enum ParkingType
    {
        Forward,
        Reverse
    }
}
