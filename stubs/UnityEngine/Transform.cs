// Stand-in for Unity's UnityEngine.Transform: the hierarchy and real local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Transform, which is IEnumerable over its children, this one cannot be used in
    /// foreach; reach children through childCount and GetChild.
    /// </summary>
    public class Transform : Component
    {
        // Every root transform (live and asset objects), in sibling order.
        internal static readonly List<Transform> roots = new List<Transform>();

        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        // RectTransform keeps x and y as an anchored position.
        internal virtual Vector3 LocalPositionValue
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 localPosition
        {
            get { return LocalPositionValue; }
            set { LocalPositionValue = value; }
        }

        public Vector3 position
        {
            get { return parentT == null ? LocalPositionValue : parentT.TransformPoint(LocalPositionValue); }
            set { LocalPositionValue = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? m_localRotation : parentT.rotation * m_localRotation; }
            set { m_localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 lossyScale
        {
            // Multiplies scales component by component and ignores rotation, while Unity derives
            // lossyScale from the world matrix. The two differ for a rotated child under a
            // non-uniformly scaled parent: with parent scale (2, 1, 1) and a child turned 90°
            // about z, this gives (2, 1, 1) but Unity gives about (1, 2, 1).
            get { return parentT == null ? m_localScale : Vector3.Scale(parentT.lossyScale, m_localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = LocalPositionValue + m_localRotation * Vector3.Scale(m_localScale, point);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = parentT == null ? point : parentT.InverseTransformPoint(point);
            p = Quaternion.Inverse(m_localRotation) * (p - LocalPositionValue);
            return new Vector3(Divide(p.x, m_localScale.x), Divide(p.y, m_localScale.y), Divide(p.z, m_localScale.z));
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentT != null)
                {
                    t = t.parentT;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        // A descendant by a path of child names separated by '/', inactive ones too.
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var child in t.children)
                {
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT)
            {
                return;
            }
            for (var a = p; a != null; a = a.parentT)
            {
                if (a == this)
                {
                    Console.Error.WriteLine("Can't parent '" + name + "' to itself or to one of its children.");
                    return;
                }
            }
            bool was = go.live && go.activeInHierarchy;
            Link(p, worldPositionStays);
            if (p != null && p.go.live)
            {
                go.SetScene(p.go.scene);
            }
            if (was != (go.live && go.activeInHierarchy))
            {
                Lifecycle.Refresh(go);
            }
        }

        // Moves under p (null: a root), keeping world values if asked; no scene or lifecycle change.
        internal void Link(Transform p, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            Unlink();
            parentT = p;
            (p != null ? p.children : roots).Add(this);
            if (worldPositionStays)
            {
                rotation = rot;
                m_localScale = p == null ? scale : new Vector3(Divide(scale.x, p.lossyScale.x), Divide(scale.y, p.lossyScale.y), Divide(scale.z, p.lossyScale.z));
                position = pos;
            }
        }

        internal void Unlink()
        {
            (parentT != null ? parentT.children : roots).Remove(this);
            parentT = null;
        }

        internal virtual void CopyFrom(Transform other)
        {
            m_localRotation = other.m_localRotation;
            m_localScale = other.m_localScale;
            LocalPositionValue = other.localPosition;
        }

        public int GetSiblingIndex()
        {
            if (parentT != null)
            {
                return parentT.children.IndexOf(this);
            }
            int index = 0;
            foreach (var r in roots)
            {
                if (r == this)
                {
                    break;
                }
                if (r.go.scene == go.scene)
                {
                    index++;
                }
            }
            return index;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
                return;
            }
            roots.Remove(this);
            var same = roots.FindAll(r => r.go.scene == go.scene);
            int at = same.Count == 0 ? roots.Count : index >= same.Count ? roots.IndexOf(same[same.Count - 1]) + 1 : roots.IndexOf(same[Math.Max(0, index)]);
            roots.Insert(at, this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }
    }
}
