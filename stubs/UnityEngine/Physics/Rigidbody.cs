// Stand-in for Unity's Rigidbody, ForceMode, RigidbodyConstraints and Physics (UnityEngine): real.
// In each fixed step a non-kinematic body takes its forces, gravity and drag and moves by its
// velocity and angular velocity (see PhysicsWorld, which keeps spheres out of static boxes).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static System.Func<Collider, Collider, bool> IgnorePair;   // stand-in API: pairs that never touch (a host's worlds that share one process)
    }

    public class Rigidbody : Component
    {
        internal Vector3 pendingVelocity, pendingAngular;   // velocity changes from forces, applied in the next step

        public Rigidbody() { PhysicsWorld.Add(this); }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public float maxDepenetrationVelocity { get; set; } = 1e32f;   // plain: there is no depenetration

        static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => pendingVelocity += Change(force, mode, mass);
        /// <summary>
        /// Torque here goes through the same per-mass scaling as force, so Force and Impulse divide
        /// it by mass; Unity instead scales torque by the body's inverse inertia tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => pendingAngular += Change(transform.rotation * torque, mode, mass);

        internal void Integrate(float dt)
        {
            Vector3 v = velocity + pendingVelocity, w = angularVelocity + pendingAngular;
            pendingVelocity = pendingAngular = Vector3.zero;
            if (isKinematic) return;
            if (useGravity) v += Physics.gravity * dt;
            v *= 1f / (1f + drag * dt);
            w *= 1f / (1f + angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            velocity = v; angularVelocity = w;
            if (v != Vector3.zero) transform.position += v * dt;
            float speed = w.magnitude;
            if (speed > 0f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * transform.rotation;
        }
    }
}
