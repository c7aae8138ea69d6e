using UnityEngine;

namespace CityBus
{
    /// <summary>
    /// A place on a stand where one passenger waits.
    /// </summary>
    public class CityBusStandSeat : MonoBehaviour
    {
        public bool isOccupied;
    }
}
