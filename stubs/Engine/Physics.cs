// Stand-in for the game engine (UnityEngine): box colliders, rigidbodies and raycasts. No simulation
// beyond moving rigidbodies by their velocity and the trigger messages (see World).
using System;

namespace UnityEngine
{
    // A box: center and size in local space.
    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private bool m_IsTrigger;
        [SerializeField]
        private Vector3 m_Center;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal bool IsOn
        {
            get { return !destroyed && m_Enabled && gameObject.IsLive; }
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; !(t is null); t = t.m_Parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (!(body is null))
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The world axis-aligned box around the transformed local box; empty when the collider is off.
        public Bounds bounds
        {
            get
            {
                if (!IsOn)
                {
                    var empty = new Bounds(Vector3.zero, Vector3.zero);
                    empty.empty = true;
                    return empty;
                }
                var half = m_Size * 0.5f;
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (var i = 0; i < 8; i++)
                {
                    var corner = m_Center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    var p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    /// <summary>
    /// Here a box like any Collider, and rpm is a plain value that no simulation changes; Unity
    /// simulates the wheel, and its rpm is read-only.
    /// </summary>
    public class WheelCollider : Collider
    {
        [SerializeField]
        private float m_SteerAngle;
        private float m_Rpm;

        public float steerAngle
        {
            get { return m_SteerAngle; }
            set { m_SteerAngle = value; }
        }

        public float rpm
        {
            get { return m_Rpm; }
            set { m_Rpm = value; }
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4,
        FreezeAll = 126
    }

    // Velocity moves the object each frame unless kinematic; frozen position axes do not move.
    public class Rigidbody : Component
    {
        /// <summary>
        /// There is no gravity or collision response here: the velocity stays as set, while a Unity
        /// rigidbody with useGravity, on by default, also falls.
        /// </summary>
        private Vector3 m_Velocity;
        [SerializeField]
        private bool m_IsKinematic;
        [SerializeField]
        private bool m_FreezeRotation;
        [SerializeField]
        private RigidbodyConstraints m_Constraints;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool freezeRotation
        {
            get { return m_FreezeRotation; }
            set { m_FreezeRotation = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        // Mass 1: the force changes the velocity over this frame's delta time.
        public void AddForce(float x, float y, float z)
        {
            // The velocity changes at once; Unity applies a force in its next physics step, so
            // reading velocity right after AddForce there still gives the old value.
            m_Velocity = m_Velocity + new Vector3(x, y, z) * Time.deltaTime;
        }
    }

    public struct RaycastHit
    {
        internal float m_Distance;

        public float distance
        {
            get { return m_Distance; }
        }
    }

    public static class Physics
    {
        // The nearest enabled, non-trigger collider box that the ray meets; a ray that starts inside a
        // box does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Tests the world axis-aligned box from bounds, which is larger than a rotated box's
            // own shape, and skips triggers; Unity tests the collider's shape and, by default
            // through queriesHitTriggers, also hits triggers.
            hitInfo = new RaycastHit();
            var best = float.PositiveInfinity;
            foreach (var c in World.components)
            {
                if (c is Collider collider && collider.IsOn && !collider.isTrigger && Slab(ray, collider.bounds, out var t) && t < best)
                {
                    best = t;
                }
            }
            if (float.IsPositiveInfinity(best))
            {
                return false;
            }
            hitInfo.m_Distance = best;
            return true;
        }

        private static bool Slab(Ray ray, Bounds box, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
            var tMin = float.NegativeInfinity;
            var tMax = float.PositiveInfinity;
            for (var axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-9f)
                {
                    if (oa < lo || oa > hi)
                    {
                        return false;
                    }
                    continue;
                }
                var t1 = (lo - oa) / da;
                var t2 = (hi - oa) / da;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }
            if (tMin < 0f || tMin > tMax)
            {
                return false;
            }
            distance = tMin;
            return true;
        }
    }
}
