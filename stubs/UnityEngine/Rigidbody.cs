// Stand-in for Unity's Rigidbody and its enums: a plain body that moves by its velocity each fixed step (no forces, no collision response).
using System;

namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic,
        ContinuousSpeculative
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        internal Rigidbody()
        {
            Physics.Add(this);
        }

        // Not serialized: a copy starts at rest, as in Unity.
        [field: NonSerialized]
        public Vector3 velocity { get; set; }

        [field: NonSerialized]
        public Vector3 angularVelocity { get; set; }

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 position)
        {
            // Sets the position at once, unlike Unity, which applies it during the next physics
            // step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // One fixed step of movement, the frozen world axes kept.
        internal void Advance(float dt)
        {
            // Only velocity moves the body here, unlike Unity: gravity, drag, mass and
            // angularVelocity are not applied, where Unity also accelerates a useGravity body each
            // step and slows it by drag.
            var v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                v.x = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                v.y = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                v.z = 0f;
            }
            if (v.sqrMagnitude > 0f)
            {
                transform.position += v * dt;
            }
        }
    }
}
