// Stand-in for Unity's UnityEngine.RectTransform: anchors, pivot, size and anchored position, with the rect they give.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_anchoredPosition;
        float m_z;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { m_anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { m_anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { m_pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_anchoredPosition; }
            set { m_anchoredPosition = value; }
        }

        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + (m_sizeDelta * (Vector2.one - m_pivot)); }
            set
            {
                var offset = value - offsetMax;
                m_sizeDelta += offset;
                m_anchoredPosition += (offset * (m_pivot));
            }
        }

        // In local space: size is the parent's rect size times the anchor spread plus sizeDelta; the pivot sits at the origin.
        public Rect rect
        {
            get
            {
                var size = m_sizeDelta;
                if (parentT is RectTransform p)
                {
                    size += (p.rect.size * (m_anchorMax - m_anchorMin));
                }
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        // Where anchoredPosition (0, 0) lies in the parent's space: the anchors' reference point, shifted by the pivot.
        Vector2 AnchorReference()
        {
            if (!(parentT is RectTransform p))
            {
                return Vector2.zero;
            }
            var r = p.rect;
            var a = new Vector2(m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x, m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y);
            return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
        }

        internal override Vector3 LocalPositionValue
        {
            get
            {
                var p = AnchorReference() + m_anchoredPosition;
                return new Vector3(p.x, p.y, m_z);
            }
            set
            {
                m_anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
                m_z = value.z;
            }
        }

        internal override void CopyFrom(Transform other)
        {
            if (other is RectTransform r)
            {
                m_anchorMin = r.m_anchorMin;
                m_anchorMax = r.m_anchorMax;
                m_pivot = r.m_pivot;
                m_sizeDelta = r.m_sizeDelta;
            }
            base.CopyFrom(other);
        }
    }
}
