// Stand-in for Unity's physics: box colliders hit by rays and overlapping as triggers, and bodies
// moved by their velocity. No gravity and no collision response: bodies stay where they are put.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 unit;

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => unit;
            set => unit = value.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + unit * distance;
        }
    }

    public struct RaycastHit
    {
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Takes part in raycasts and triggers.
        internal bool Working => this && enabled && gameObject.activeInHierarchy;

        // Half the size of the world-aligned box that holds the turned box.
        internal Vector3 Extents()
        {
            Quaternion r = transform.rotation;
            Vector3 a = r * new Vector3(size.x / 2, 0, 0), b = r * new Vector3(0, size.y / 2, 0), c = r * new Vector3(0, 0, size.z / 2);
            return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }

        internal Vector3 WorldCenter => transform.position + transform.rotation * center;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        // The nearest enabled box along the ray within maxDistance; as in Unity, a box that holds
        // the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (BoxCollider box in Engine.Active<BoxCollider>().Where(b => b.Working))
            {
                Quaternion back = Quaternion.Inverse(box.transform.rotation);
                Vector3 o = back * (ray.origin - box.WorldCenter), d = back * ray.direction;
                float near = float.MinValue, far = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float half = box.size[i] / 2;
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        if (Math.Abs(o[i]) > half)
                            far = -1;
                        continue;
                    }
                    float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= maxDistance && near < hit.distance)
                    hit.distance = near;
            }
            return hit.distance <= maxDistance;
        }

        // One physics step: bodies move, then triggers that begin or end overlapping another
        // collider send OnTriggerEnter or OnTriggerExit to both objects. A collider switched off
        // while overlapping sends no exit.
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.Active<Rigidbody>().ToList())
            {
                if (body.isKinematic)
                    body.velocity = Vector3.zero;
                else
                    body.transform.position += body.velocity * dt;
            }

            List<BoxCollider> boxes = Engine.Active<BoxCollider>().Where(b => b.Working).ToList();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger))
                foreach (BoxCollider other in boxes.Where(b => !b.isTrigger && b.gameObject != trigger.gameObject))
                    if (Overlap(trigger, other))
                        now.Add((trigger, other));

            foreach ((BoxCollider trigger, BoxCollider other) in now.Except(touching).ToList())
                Tell(trigger, other, "OnTriggerEnter");
            foreach ((BoxCollider trigger, BoxCollider other) in touching.Except(now).Where(p => p.Item1.Working && p.Item2.Working).ToList())
                Tell(trigger, other, "OnTriggerExit");
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 gap = a.WorldCenter - b.WorldCenter, ea = a.Extents(), eb = b.Extents();
            return Math.Abs(gap.x) < ea.x + eb.x && Math.Abs(gap.y) < ea.y + eb.y && Math.Abs(gap.z) < ea.z + eb.z;
        }

        static void Tell(BoxCollider trigger, BoxCollider other, string message)
        {
            trigger.gameObject.SendMessage(message, other);
            other.gameObject.SendMessage(message, trigger);
        }
    }
}
