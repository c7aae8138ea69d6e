using UnityEngine;

namespace CityBus
{
    /// <summary>
    /// One level: the stands it visits in order, where the bus starts and the time allowed.
    /// </summary>
    [System.Serializable]
    public class CityBusLevel
    {
        public GameObject[] directions;
        public ActiveStand[] activeStands;
        public Transform busSpawningTransform;
        public float totalTimeAllowed;

        [System.Serializable]
        public class ActiveStand
        {
            /// <summary>
            /// The id of the CityBusStand.
            /// </summary>
            public int stand;
            public int noAlreadyStanding;
            public int noToDepart;
            public int noToArrive;
        }
    }
}
