/*
 * Represents one bus stop in the scene: it registers itself with CityBusStandsManager by id and
 * stays hidden with its trigger off until activated. Once activated, it shows its meshes and
 * markers and seats the level's waiting passengers. While active, its trigger counts the bus
 * arriving and leaving through BusConductor.standingOnBusStop.
 */
using UnityEngine;

namespace CityBus
{
    public class CityBusStand : MonoBehaviour
    {
        /// <summary>
        /// Index into CityBusStandsManager's 150-slot array, so it must be unique and between 0 and
        /// 149.
        /// </summary>
        public int id;

        public CityBusStandSeat[] passengerWaitingTransforms;

        public Transform cameraPosTransform;

        public GameObject standIndication;
        public GameObject arrow;

        [HideInInspector]
        public MeshRenderer[] busStopMeshRenderers;

        void Start()
        {
            DeactivateBusStand();
            CityBusStandsManager.instance.RegisterNewBusStand(this);

            // Collected in Start; ActivateBusStand relies on this having run, which the level
            // manager's delayed first activation allows.
            busStopMeshRenderers = GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < busStopMeshRenderers.Length; i++)
            {
                busStopMeshRenderers[i].gameObject.SetActive(false);
            }

            standIndication.SetActive(false);
            arrow.SetActive(false);

        }

        public CityBusStandSeat GetAVacantSeat()
        {
            // Claims the first free seat in array order and marks it taken, so repeated calls hand
            // out distinct seats; returns null when all seats are taken.
            for (int i = 0; i < passengerWaitingTransforms.Length; i++)
            {
                if (!passengerWaitingTransforms[i].isOccupied)
                {
                    passengerWaitingTransforms[i].isOccupied = true;
                    return passengerWaitingTransforms[i];
                }
            }

            Debug.LogError("Not enough vacant seats on this bus stand");
            return null;
        }

        public void ActivateBusStand()
        {
            GetComponent<BoxCollider>().enabled = true;

            for (int i = 0; i < busStopMeshRenderers.Length; i++)
            {
                busStopMeshRenderers[i].gameObject.SetActive(true);
            }

            int noOfAlreadyStanding = CityBusLevelManager.instance.GetNoOfPassengersAlreadyStandingForCurrentLevel();
            // Needs at least this many free seats, since a null seat would fail at seat.transform.
            for (int i = 0; i < noOfAlreadyStanding; i++)
            {
                CityBusStandSeat seat = GetAVacantSeat();
                PersonController person = CityBusStandsManager.instance.SpawnNewPerson(seat.transform);
                person.busStandSeat = seat;
                // Parented to the stand so the passenger moves and deactivates with it.
                person.transform.SetParent(transform);
            }

            standIndication.SetActive(true);
            arrow.SetActive(true);
        }

        public void DeactivateBusStand()
        {
            // With the collider off, the trigger callbacks below no longer fire for this stand.
            GetComponent<BoxCollider>().enabled = false;
        }

        public void StopHere()
        {
            standIndication.SetActive(false);
            arrow.SetActive(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("CityBus"))
            {
                DebugNew.Log("Bus has arrived at an active Bus Stop");
                BusConductor.instance.standingOnBusStop++;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.CompareTag("CityBus"))
            {
                DebugNew.Log("Bus is leaving an active Bus Stop");
                BusConductor.instance.standingOnBusStop--;
                // Clamped so an exit without a matching enter cannot push the count below zero.
                BusConductor.instance.standingOnBusStop = Mathf.Max(BusConductor.instance.standingOnBusStop, 0);
            }
        }
    }
}
