// Stand-in for Unity's Collider, SphereCollider and BoxCollider: world-space shapes from the transform.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        internal Collider()
        {
            Physics.Add(this);
        }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT)
                {
                    foreach (var c in t.go.components)
                    {
                        if (c is Rigidbody body && !body.destroyed)
                        {
                            return body;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike Unity, which gives an empty Bounds when the collider is disabled or its object is
        /// inactive, this stub always builds the bounds from the shape.
        /// </summary>
        public Bounds bounds
        {
            get { return Shape().Bounds(); }
        }

        // The position itself when inside, else the nearest point of the surface.
        public Vector3 ClosestPoint(Vector3 position)
        {
            return Shape().Closest(position);
        }

        // Enabled, on an active object in a loaded scene.
        internal bool InWorld
        {
            get { return enabled && !destroyed && (object)go != null && !go.dying && go.live && go.activeInHierarchy; }
        }

        internal abstract Shape Shape();

        internal static float Max(float a, float b)
        {
            return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape Shape()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(center);
            return UnityEngine.Shape.Capsule(c, c, radius * Max(Max(s.x, s.y), s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape Shape()
        {
            var s = transform.lossyScale;
            var half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            return UnityEngine.Shape.Box(transform.TransformPoint(center), transform.rotation, half);
        }
    }
}
