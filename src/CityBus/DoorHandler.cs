/*
 * Swings a door about its local Y axis between closed (0) and openedAngle with a coroutine, and
 * can drive a linked second door to the same state.
 */
using System.Collections;
using UnityEngine;

namespace CityBus
{
    public class DoorHandler : MonoBehaviour
    {
        bool isOpened;

        public DoorHandler otherDoor;

        public float openedAngle = -90;

        public bool IsOpened()
        {
            return isOpened;
        }

        public void SetOpenState(bool newOpenState)
        {
            // Requesting the current state does nothing, so no animation restarts.
            if (newOpenState != isOpened)
            {
                if (newOpenState)
                {
                    StartCoroutine(ChangeRotationY(0, openedAngle));
                }
                else
                {
                    StartCoroutine(ChangeRotationY(openedAngle, 0));
                }
                isOpened = newOpenState;

                // Linked doors call each other; this door's state is already set, so the call
                // coming back stops here.
                if (otherDoor)
                {
                    otherDoor.SetOpenState(newOpenState);
                }
            }
        }

        IEnumerator ChangeRotationY(float oldValue, float newValue)
        {
            float t = 0;
            // The door's local X and Z rotation are set to 0 throughout, and the swing starts from
            // oldValue rather than the current angle.
            Vector3 beforeAngles = new Vector3(0, oldValue, 0);
            Vector3 afterAngles = new Vector3(0, newValue, 0);

            // The animation lasts about one second and ends exactly on newValue.
            while (t < 1)
            {
                transform.localEulerAngles = Vector3.Lerp(beforeAngles, afterAngles, t);
                // Frame time, not a fixed step, advances t, so a slow frame can make the door
                // jump.
                t += Time.deltaTime;
                yield return null;
            }
            transform.localEulerAngles = afterAngles;
        }
    }
}
