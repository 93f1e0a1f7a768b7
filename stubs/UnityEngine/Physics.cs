// Stand-in for Unity's Physics, RaycastHit and Collision: plain queries against the colliders, body movement and contact messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 m_point;
        internal Vector3 m_normal;
        internal float m_distance;
        internal Collider m_collider;

        public Vector3 point { get { return m_point; } }
        public Vector3 normal { get { return m_normal; } }
        public float distance { get { return m_distance; } }
        public Collider collider { get { return m_collider; } }

        public Rigidbody rigidbody
        {
            get { return m_collider != null ? m_collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get
            {
                var body = rigidbody;
                return body != null ? body.transform : m_collider != null ? m_collider.transform : null;
            }
        }
    }

    // What OnCollisionEnter receives: the other collider and its body.
    public class Collision
    {
        internal Collision(Collider collider, Rigidbody body)
        {
            this.collider = collider;
            rigidbody = body;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider.transform; }
        }

        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
        }
    }

    public static class Physics
    {
        // Every collider and body ever made (assets too); the destroyed ones are dropped each fixed step.
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        // The overlapping pairs of the last step, by instance ids (lower first): trigger or solid.
        static Dictionary<(int, int), (Collider a, Collider b, bool trigger)> contacts = new Dictionary<(int, int), (Collider, Collider, bool)>();

        static Physics()
        {
            Host.FixedStep += Step;
            Host.OnReset += () =>
            {
                colliders.Clear();
                bodies.Clear();
                contacts.Clear();
            };
        }

        internal static void Add(Collider c)
        {
            colliders.Add(c);
        }

        internal static void Add(Rigidbody body)
        {
            bodies.Add(body);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var hit in Cast(origin, direction, maxDistance, layerMask))
            {
                if (!found || hit.m_distance < hitInfo.m_distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, maxDistance, layerMask).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var sphere = Shape.Capsule(position, position, radius);
            var result = new List<Collider>();
            foreach (var c in Queried(layerMask))
            {
                if (Shape.Overlap(sphere, c.Shape()))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            var sphere = Shape.Capsule(position, position, radius);
            foreach (var c in Queried(layerMask))
            {
                if (Shape.Overlap(sphere, c.Shape()))
                {
                    return true;
                }
            }
            return false;
        }

        // Colliders in the world on a layer of the mask; triggers too (Unity's queriesHitTriggers).
        static IEnumerable<Collider> Queried(int layerMask)
        {
            foreach (var c in colliders.ToArray())
            {
                if (c.InWorld && (layerMask & (1 << c.go.layer)) != 0)
                {
                    yield return c;
                }
            }
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            float length = direction.magnitude;
            if (length < 1e-6f || !(maxDistance >= 0f))
            {
                return hits;
            }
            var d = direction / length;
            foreach (var c in Queried(layerMask))
            {
                if (c.Shape().Raycast(origin, d, maxDistance, out float t, out Vector3 n))
                {
                    hits.Add(new RaycastHit { m_point = origin + d * t, m_normal = n, m_distance = t, m_collider = c });
                }
            }
            return hits;
        }

        // ---- the fixed step: movement, then contacts ----

        static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (var body in bodies.ToArray())
            {
                if (!body.destroyed && !body.isKinematic && body.go.live && body.go.activeInHierarchy)
                {
                    body.Advance(Time.fixedDeltaTime);
                }
            }
            Contacts();
        }

        // Trigger pairs (one a trigger, one with a body) and solid pairs (one with a moving body), never two of one body.
        static bool? Kind(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
        {
            if ((object)ra == rb)
            {
                return null;
            }
            if (a.isTrigger || b.isTrigger)
            {
                return true;
            }
            if ((object)ra != null && !ra.isKinematic || (object)rb != null && !rb.isKinematic)
            {
                return false;
            }
            return null;
        }

        // New overlaps get OnTriggerEnter / OnCollisionEnter; trigger pairs that part get OnTriggerExit. A pair lost because
        // a collider was disabled, destroyed or deactivated is dropped silently, as Unity does.
        static void Contacts()
        {
            // Unity also sends OnTriggerStay every step and OnCollisionStay and OnCollisionExit
            // for solid pairs, but this stub sends only the two enter messages and OnTriggerExit.
            // A solid pair that stops overlapping is therefore dropped without any message.
            var live = new List<(Collider c, Rigidbody r, Shape s, Bounds b)>();
            foreach (var c in colliders)
            {
                if (c.InWorld)
                {
                    var s = c.Shape();
                    live.Add((c, c.attachedRigidbody, s, s.Bounds()));
                }
            }
            var now = new Dictionary<(int, int), (Collider a, Collider b, bool trigger)>();
            for (int i = 0; i < live.Count; i++)
            {
                var x = live[i];
                if ((object)x.r == null)
                {
                    continue;
                }
                for (int j = 0; j < live.Count; j++)
                {
                    var y = live[j];
                    if ((object)y.r != null && j <= i)
                    {
                        continue;
                    }
                    var kind = Kind(x.c, x.r, y.c, y.r);
                    if (kind != null && x.b.Intersects(y.b) && Shape.Overlap(x.s, y.s))
                    {
                        now[Key(x.c, y.c)] = x.c.GetInstanceID() < y.c.GetInstanceID() ? (x.c, y.c, kind.Value) : (y.c, x.c, kind.Value);
                    }
                }
            }
            var old = contacts;
            contacts = now;
            foreach (var pair in old)
            {
                var (a, b, trigger) = pair.Value;
                if (trigger && !now.ContainsKey(pair.Key) && a.InWorld && b.InWorld && Kind(a, a.attachedRigidbody, b, b.attachedRigidbody) == true)
                {
                    Send("OnTriggerExit", a, b, true);
                }
            }
            foreach (var pair in now)
            {
                var (a, b, trigger) = pair.Value;
                if (!old.TryGetValue(pair.Key, out var was) || was.trigger != trigger)
                {
                    Send(trigger ? "OnTriggerEnter" : "OnCollisionEnter", a, b, trigger);
                }
            }
        }

        static (int, int) Key(Collider a, Collider b)
        {
            int i = a.GetInstanceID();
            int j = b.GetInstanceID();
            return i < j ? (i, j) : (j, i);
        }

        static void Send(string message, Collider a, Collider b, bool trigger)
        {
            Deliver(message, a, b, trigger);
            Deliver(message, b, a, trigger);
        }

        // To the collider's object and to its body's object: the other collider, or a Collision describing it.
        static void Deliver(string message, Collider self, Collider other, bool trigger)
        {
            if (!self || !other)
            {
                return;
            }
            // Unity's Collision also reports contact points, impulse and relative velocity. The
            // one built here carries only the other collider and its body.
            var arg = trigger ? (object)other : new Collision(other, other.attachedRigidbody);
            self.go.Message(message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.go != self.go)
            {
                body.go.Message(message, arg);
            }
        }
    }

    // A world-space shape: a capsule (segment a-b swept by radius r; a sphere when a == b) or an oriented box
    // (centre c, unit axes ax/ay/az, half sizes h).
    internal struct Shape
    {
        bool box;
        Vector3 a, b;
        float r;
        Vector3 c, ax, ay, az, h;

        internal static Shape Capsule(Vector3 a, Vector3 b, float r)
        {
            return new Shape { a = a, b = b, r = r };
        }

        internal static Shape Box(Vector3 c, Quaternion rotation, Vector3 half)
        {
            return new Shape
            {
                box = true, c = c, h = half,
                ax = (rotation * Vector3.right).normalized, ay = (rotation * Vector3.up).normalized, az = (rotation * Vector3.forward).normalized
            };
        }

        Vector3 Axis(int i)
        {
            return i == 0 ? ax : i == 1 ? ay : az;
        }

        // World point in the box's frame, and back.
        Vector3 ToLocal(Vector3 p)
        {
            var d = p - c;
            return new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az));
        }

        Vector3 ToWorld(Vector3 p)
        {
            return c + ax * p.x + ay * p.y + az * p.z;
        }

        internal Bounds Bounds()
        {
            var result = new Bounds();
            if (box)
            {
                result.center = c;
                for (int k = 0; k < 3; k++)
                {
                    var e = result.extents;
                    e[k] = Mathf.Abs(ax[k]) * h.x + Mathf.Abs(ay[k]) * h.y + Mathf.Abs(az[k]) * h.z;
                    result.extents = e;
                }
                return result;
            }
            result.SetMinMax(
                new Vector3(Mathf.Min(a.x, b.x) - r, Mathf.Min(a.y, b.y) - r, Mathf.Min(a.z, b.z) - r),
                new Vector3(Mathf.Max(a.x, b.x) + r, Mathf.Max(a.y, b.y) + r, Mathf.Max(a.z, b.z) + r));
            return result;
        }

        internal Vector3 Closest(Vector3 p)
        {
            if (box)
            {
                var l = ToLocal(p);
                return ToWorld(new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z)));
            }
            var q = OnSegment(a, b, p);
            var d = p - q;
            float m = d.magnitude;
            return m <= r ? p : q + d * (r / m);
        }

        // The first entry of the ray (unit direction d) within maxDistance; none when it starts inside, as in Unity.
        internal bool Raycast(Vector3 o, Vector3 d, float maxDistance, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector3.zero;
            if (box)
            {
                var lo = ToLocal(o);
                var ld = new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az));
                if (Mathf.Abs(lo.x) <= h.x && Mathf.Abs(lo.y) <= h.y && Mathf.Abs(lo.z) <= h.z)
                {
                    return false;
                }
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                int face = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(ld[i]) < 1e-9f)
                    {
                        if (Mathf.Abs(lo[i]) > h[i])
                        {
                            return false;
                        }
                        continue;
                    }
                    float t1 = (-h[i] - lo[i]) / ld[i];
                    float t2 = (h[i] - lo[i]) / ld[i];
                    if (t1 > t2)
                    {
                        (t1, t2) = (t2, t1);
                    }
                    if (t1 > near)
                    {
                        near = t1;
                        face = i;
                    }
                    far = Mathf.Min(far, t2);
                }
                if (near > far || near < 0f || near > maxDistance)
                {
                    return false;
                }
                t = near;
                normal = ld[face] > 0f ? -Axis(face) : Axis(face);
                return true;
            }
            if ((OnSegment(a, b, o) - o).sqrMagnitude <= r * r)
            {
                return false;
            }
            SphereEntry(o, d, a, ref t, ref normal);
            SphereEntry(o, d, b, ref t, ref normal);
            var axis = b - a;
            float length = axis.magnitude;
            if (length > 1e-6f)
            {
                // The side of the cylinder between the two end spheres.
                var u = axis / length;
                var w = o - a;
                var dp = d - u * Vector3.Dot(d, u);
                var wp = w - u * Vector3.Dot(w, u);
                float qa = Vector3.Dot(dp, dp);
                float qb = 2f * Vector3.Dot(wp, dp);
                float disc = qb * qb - 4f * qa * (Vector3.Dot(wp, wp) - r * r);
                if (qa > 1e-12f && disc >= 0f)
                {
                    float ts = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(w + d * ts, u);
                    if (ts >= 0f && ts < t && along >= 0f && along <= length)
                    {
                        t = ts;
                        normal = (wp + dp * ts).normalized;
                    }
                }
            }
            return t <= maxDistance;
        }

        void SphereEntry(Vector3 o, Vector3 d, Vector3 centre, ref float t, ref Vector3 normal)
        {
            var w = o - centre;
            float hb = Vector3.Dot(w, d);
            float disc = hb * hb - (Vector3.Dot(w, w) - r * r);
            if (disc < 0f)
            {
                return;
            }
            float ts = -hb - Mathf.Sqrt(disc);
            if (ts >= 0f && ts < t)
            {
                t = ts;
                normal = (w + d * ts) / r;
            }
        }

        internal static bool Overlap(Shape s, Shape o)
        {
            if (s.box && o.box)
            {
                return BoxBox(s, o);
            }
            if (s.box || o.box)
            {
                var bx = s.box ? s : o;
                var cap = s.box ? o : s;
                return bx.SegmentDistanceSq(cap.a, cap.b) <= cap.r * cap.r + 1e-6f;
            }
            float rr = s.r + o.r;
            return SegmentSegmentSq(s.a, s.b, o.a, o.b) <= rr * rr + 1e-6f;
        }

        // Squared distance from the box to a point, in the box's frame.
        float LocalDistanceSq(Vector3 l)
        {
            float sum = 0f;
            for (int i = 0; i < 3; i++)
            {
                float e = Mathf.Abs(l[i]) - h[i];
                if (e > 0f)
                {
                    sum += e * e;
                }
            }
            return sum;
        }

        // Squared distance from the box to the segment p-q: convex along the segment, so a golden-section search finds it.
        float SegmentDistanceSq(Vector3 p, Vector3 q)
        {
            var lp = ToLocal(p);
            var lq = ToLocal(q);
            float best = Mathf.Min(LocalDistanceSq(lp), LocalDistanceSq(lq));
            if ((lq - lp).sqrMagnitude < 1e-12f)
            {
                return best;
            }
            const float g = 0.618034f;
            float lo = 0f, hi = 1f;
            float m1 = hi - g * (hi - lo), m2 = lo + g * (hi - lo);
            float f1 = LocalDistanceSq(Vector3.Lerp(lp, lq, m1)), f2 = LocalDistanceSq(Vector3.Lerp(lp, lq, m2));
            for (int n = 0; n < 48 && best > 0f; n++)
            {
                if (f1 < f2)
                {
                    hi = m2;
                    m2 = m1;
                    f2 = f1;
                    m1 = hi - g * (hi - lo);
                    f1 = LocalDistanceSq(Vector3.Lerp(lp, lq, m1));
                }
                else
                {
                    lo = m1;
                    m1 = m2;
                    f1 = f2;
                    m2 = lo + g * (hi - lo);
                    f2 = LocalDistanceSq(Vector3.Lerp(lp, lq, m2));
                }
                best = Mathf.Min(best, Mathf.Min(f1, f2));
            }
            return best;
        }

        // Separating axis test of two oriented boxes (15 axes).
        static bool BoxBox(Shape s, Shape o)
        {
            var t = o.c - s.c;
            for (int i = 0; i < 3; i++)
            {
                if (Separates(s, o, t, s.Axis(i)) || Separates(s, o, t, o.Axis(i)))
                {
                    return false;
                }
                for (int j = 0; j < 3; j++)
                {
                    var l = Vector3.Cross(s.Axis(i), o.Axis(j));
                    if (l.sqrMagnitude > 1e-10f && Separates(s, o, t, l))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        static bool Separates(Shape s, Shape o, Vector3 t, Vector3 l)
        {
            float rs = 0f, ro = 0f;
            for (int i = 0; i < 3; i++)
            {
                rs += s.h[i] * Mathf.Abs(Vector3.Dot(s.Axis(i), l));
                ro += o.h[i] * Mathf.Abs(Vector3.Dot(o.Axis(i), l));
            }
            return Mathf.Abs(Vector3.Dot(t, l)) > rs + ro + 1e-6f;
        }

        static Vector3 OnSegment(Vector3 p, Vector3 q, Vector3 x)
        {
            var d = q - p;
            float dd = d.sqrMagnitude;
            return dd < 1e-12f ? p : p + d * Mathf.Clamp01(Vector3.Dot(x - p, d) / dd);
        }

        // Squared distance between the segments p1-q1 and p2-q2.
        static float SegmentSegmentSq(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            var d1 = q1 - p1;
            var d2 = q2 - p2;
            var rr = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, rr);
            float s, t;
            if (a < 1e-12f && e < 1e-12f)
            {
                return rr.sqrMagnitude;
            }
            if (a < 1e-12f)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, rr);
                if (e < 1e-12f)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2);
                    float denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            return (p1 + d1 * s - (p2 + d2 * t)).sqrMagnitude;
        }
    }
}
