using UnityEngine;

namespace CityBus
{
    /// <summary>
    /// A passenger, spawned from a prefab onto a stand's seat.
    /// </summary>
    public class PersonController : MonoBehaviour
    {
        [HideInInspector]
        public CityBusStandSeat busStandSeat;
    }
}
