/*
 * Samples ground points under the bus's outer marker transforms and turns them into walking routes
 * for passengers. It also checks whether the bus is upright. ResetBusOuterRaycastedGroundPositions
 * must succeed before GetPathForPassenger is used, because the path method loops over the sampled
 * array while indexing the marker array, and builds every route from sampled points up to index 4.
 */
using UnityEngine;

namespace CityBus
{
    /// <summary>
    /// Finds the ground below each of busOuterTransforms by a ray cast down; GetPathForPassenger
    /// assumes five of them.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class BusController : MonoBehaviour
    {
        public Transform[] busOuterTransforms;
        /// <summary>
        /// Filled only by ResetBusOuterRaycastedGroundPositions, with one entry per marker.
        /// </summary>
        public Vector3[] busOuterRaycastedGroundPositions;

        [HideInInspector]
        public CoinsHandler coinsHandler;

        private void Awake()
        {
            coinsHandler = FindObjectOfType<CoinsHandler>();
        }

        public bool ResetBusOuterRaycastedGroundPositions()
        {
            RaycastHit hit;

            Ray ray = new Ray();
            ray.direction = Vector3.down;

            // A fresh array is made on each call; if a ray misses, the method returns false at
            // once and the later entries stay at Vector3.zero.
            busOuterRaycastedGroundPositions = new Vector3[busOuterTransforms.Length];
            for (int i = 0; i < busOuterTransforms.Length; i++)
            {
                ray.origin = busOuterTransforms[i].position;
                if (Physics.Raycast(ray, out hit, CityConstants.maxDistanceToRaycastForOuterBusPositions))
                {
                    // GetPoint at the hit distance along a unit-length downward ray is the hit
                    // point on the ground, at most 3 units below the marker.
                    busOuterRaycastedGroundPositions[i] = ray.GetPoint(hit.distance);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        public Vector3[] GetPathForPassenger(PersonController passenger)
        {
            for (int i = 0; i < busOuterRaycastedGroundPositions.Length; i++)
            {
                // The first marker in array order whose forward axis points toward the passenger
                // (positive dot product) picks the route; e.g. if marker 0 faces away and marker 1
                // faces the passenger, the route is points 1, 0, 4.
                if (Vector3.Dot(busOuterTransforms[i].forward, (passenger.transform.position - busOuterTransforms[i].position).normalized) > 0f)
                {
                    switch (i)
                    {
                        case 0:
                            return new Vector3[2] { busOuterRaycastedGroundPositions[0], busOuterRaycastedGroundPositions[4] };
                        case 1:
                            return new Vector3[3] { busOuterRaycastedGroundPositions[1], busOuterRaycastedGroundPositions[0], busOuterRaycastedGroundPositions[4] };
                        case 2:
                            return new Vector3[2] { busOuterRaycastedGroundPositions[2], busOuterRaycastedGroundPositions[4] };
                        case 3:
                            return new Vector3[3] { busOuterRaycastedGroundPositions[3], busOuterRaycastedGroundPositions[2], busOuterRaycastedGroundPositions[4] };
                        case 4:
                            return new Vector3[1] { busOuterRaycastedGroundPositions[4] };
                        default:
                            DebugNew.LogError("BusController: GetPathForPassenger (PersonController passenger)  index i: " + i + " out of range.");
                            break;
                    }
                }
            }

            DebugNew.LogWarning("BusController: GetPathForPassenger (PersonController passenger)  no such path exists to get to the bus");
            // Empty when no marker faces the passenger.
            return new Vector3[0];
        }

        public bool IsBusStanding()
        {
            // The dot of two unit up vectors is the cosine of the tilt, so 0.8 allows roughly 36.9
            // degrees of lean before the bus counts as tipped.
            if (Vector3.Dot(transform.up, Vector3.up) > CityConstants.busStandingPositionRatio)
                return true;
            else
                return false;
        }
    }
}
