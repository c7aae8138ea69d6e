// Stand-in for the vehicle physics plug-in (namespace EVP): a plain car model that moves the
// vehicle's Rigidbody from its throttle, brake and steer inputs, and the audio, visuals, manager,
// camera and steering wheel parts that the HUD calls, each keeping its state.
using System;
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float throttleInput, brakeInput, steerInput;
        public float acceleration = 4, brakeDeceleration = 10, rollingDeceleration = 0.5f;
        public float maxSpeedForward = 25, maxSpeedReverse = 8, maxSteerAngle = 35, wheelbase = 6;

        // Forward speed, negative in reverse.
        public float speed => Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward);

        // Throttle in -1..1 (negative drives backwards), brake in 0..1; the front wheels turn the
        // body about its up axis as fast as the speed and the steering angle allow.
        void FixedUpdate()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body.isKinematic)
                return;
            float dt = Time.deltaTime;
            float v = speed + Math.Clamp(throttleInput, -1, 1) * acceleration * dt;
            v = Mathf.MoveTowards(v, 0, (Math.Clamp(brakeInput, 0, 1) * brakeDeceleration + rollingDeceleration) * dt);
            v = Math.Clamp(v, -maxSpeedReverse, maxSpeedForward);
            double yawRate = v * Math.Tan(Math.Clamp(steerInput, -1, 1) * maxSteerAngle * Math.PI / 180) / wheelbase;
            transform.rotation = Quaternion.Euler(new Vector3(0, (float)(yawRate * 180 / Math.PI) * dt, 0)) * transform.rotation;
            body.velocity = transform.forward * v;
        }
    }

    public class VehicleAudio : MonoBehaviour
    {
        public float gearSpeed = 6;
        public bool muted;

        public void MuteSound(bool mute)
        {
            muted = mute;
        }

        // -1 in reverse, 0 at rest, then one gear for each gearSpeed of forward speed.
        public int simulatedGear
        {
            get
            {
                float v = GetComponent<VehicleController>().speed;
                return v < -0.1f ? -1 : v < 0.1f ? 0 : 1 + (int)(v / gearSpeed);
            }
        }
    }

    public class VehicleVisuals : MonoBehaviour
    {
        public bool brakeIndicator, wipers, hazardIndicators, headLights, leftIndicator, rightIndicator, reverseIndicator;
        public int headLightsPosition;
        public float idleRpm = 800, rpmPerSpeed = 150;

        public void SetBrakeIndicator(bool on) => brakeIndicator = on;
        public void EnableWipers(bool on) => wipers = on;
        public void SetHazardIndicators(bool on) => hazardIndicators = on;
        public void SetLeftIndicator(bool on) => leftIndicator = on;
        public void SetRightIndicator(bool on) => rightIndicator = on;
        public void SetReverseIndicator(bool on) => reverseIndicator = on;

        public void EnableHeadLights(bool on, int position)
        {
            headLights = on;
            headLightsPosition = position;
        }

        public float getRPM()
        {
            return idleRpm + rpmPerSpeed * Math.Abs(GetComponent<VehicleController>().speed);
        }
    }

    public class VehicleManager : MonoBehaviour
    {
        public VehicleController[] vehicles;
        public VehicleCameraController cameraController;
        int current;
        Vector3 spawnPosition;
        Quaternion spawnRotation;

        void Start()
        {
            spawnPosition = vehicles[current].transform.position;
            spawnRotation = vehicles[current].transform.rotation;
        }

        // Back to where the vehicle started, upright and at rest.
        public void Respawn()
        {
            Transform t = vehicles[current].transform;
            t.position = spawnPosition;
            t.rotation = spawnRotation;
            t.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        public void SelectNextVehicle()
        {
            vehicles[current].gameObject.SetActive(false);
            current = (current + 1) % vehicles.Length;
            vehicles[current].gameObject.SetActive(true);
        }
    }

    public class VehicleCameraController : MonoBehaviour
    {
        public class SmoothFollow
        {
            public bool followVelocity;
            public float height = 5, distance = 10, viewHeightRatio = 0.5f;
        }

        public SmoothFollow smoothFollow = new SmoothFollow();
        public int cameraMode, cameraModes = 3;

        public void NextCameraMode()
        {
            cameraMode = (cameraMode + 1) % cameraModes;
        }
    }

    // The on-screen wheel: the host sets how far it is turned.
    public class SteeringWheel : MonoBehaviour
    {
        public float angle, maximumAngle = 360;

        public float GetInput()
        {
            return Math.Clamp(angle / maximumAngle, -1, 1);
        }
    }
}
