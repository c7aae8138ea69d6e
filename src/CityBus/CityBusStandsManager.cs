/*
 * Keeps the scene's bus stands in an array indexed by stand id, activates one stand at a time,
 * spawns passenger models and plays a crash spark effect. Stands register themselves in their
 * Start, which relies on this object's Awake and OnEnable having run first.
 */
using UnityEngine;

namespace CityBus
{
    public class CityBusStandsManager : MonoBehaviour
    {
        public static CityBusStandsManager instance;

        public CityBusStand[] cityBusStands;

        [HideInInspector]
        public CityBusStand currentActiveBusStand;


        public float passengerScale;
        public GameObject[] passengerPrefabs;

        public ParticleSystem crashSparks;

        private void Awake()
        {
            // Replaces any Inspector list with 150 empty slots that RegisterNewBusStand fills, so
            // ids must lie in 0..149; a repeated id overwrites the earlier stand.
            cityBusStands = new CityBusStand[150];
            DisableSparks();
        }

        public void RegisterNewBusStand(CityBusStand newCityBusStand)
        {
            cityBusStands[newCityBusStand.id] = newCityBusStand;
        }

        public void ActivateBusStand(int index)
        {
            // The previous stand only loses its trigger here; its meshes and markers stay as they
            // are.
            DeactivateCurrentBusStand();

            currentActiveBusStand = cityBusStands[index];
            currentActiveBusStand.ActivateBusStand();
        }

        public void DeactivateCurrentBusStand()
        {
            if (currentActiveBusStand)
            {
                currentActiveBusStand.DeactivateBusStand();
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

        public PersonController SpawnNewPerson(Transform location)
        {
            GameObject person = Instantiate(passengerPrefabs[Random.Range(0, passengerPrefabs.Length)]);
            person.transform.position = location.position;
            // Keeps the seat's facing but turns the passenger by a random amount between -30 and
            // 30 degrees about the vertical axis.
            person.transform.rotation = location.rotation * Quaternion.Euler(new Vector3(0, Random.Range(-30f,30f), 0));
            person.transform.localScale = Vector3.one * passengerScale;

            // Null when the chosen prefab has no PersonController.
            return person.GetComponent<PersonController>();
        }

        public void CrashSpark(Vector3 onWorldPosition)
        {
            DisableSparks();
            crashSparks.transform.position = onWorldPosition;
            crashSparks.Play();

            // A pending Invoke from an earlier crash is cancelled so it cannot cut this burst short.
            CancelInvoke("DisableSparks");
            Invoke("DisableSparks", 2f);
        }
        void DisableSparks () {

            // Clear removes particles already emitted, so the effect vanishes at once instead of
            // fading out.
            crashSparks.Stop();
            crashSparks.Clear();
        }
    }
}
