using UnityEngine;

namespace CityBus
{
    /// <summary>
    /// Rides on the bus: counts the active stand's trigger, keeps the doors with the HUD's door
    /// button, and serves the stand once the bus stands there slowly with its doors open.
    /// </summary>
    public class BusConductor : MonoBehaviour
    {
        public static BusConductor instance;

        public HUDMenuEventListner hud;
        public DoorHandler doorHandler;

        [HideInInspector]
        public BusController busController;
        [HideInInspector]
        public int standingOnBusStop;

        private void Awake()
        {
            busController = GetComponent<BusController>();
        }

        private void Update()
        {
            if (doorHandler.IsOpened() != WheelControllerGenericNew.curStatus.doorOpened)
            {
                doorHandler.SetOpenState(WheelControllerGenericNew.curStatus.doorOpened);
            }

            if (standingOnBusStop > 0 && busController.IsBusStanding() && GetComponent<Rigidbody>().velocity.sqrMagnitude < CityConstants.busStoppingSpeedSquare && doorHandler.IsOpened())
            {
                CityBusStandsManager.instance.currentActiveBusStand.StopHere();
                // The served stand's trigger is switched off next, so no exit follows.
                standingOnBusStop = 0;
                CityBusLevelManager.instance.ActivateNextBusStand();
            }
        }

        public void OnEnable()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Another instance of Bus Conductor already exists.");
            }
        }

        public void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
            else
            {
                Debug.LogError("Bus Conductor instance is not this!");
            }
        }
    }
}
