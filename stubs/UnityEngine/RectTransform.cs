// Stand-in for Unity's UnityEngine.RectTransform: anchors, pivot, size and anchored position, with the rect they give.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        float m_z;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get; set; }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + (sizeDelta * (Vector2.one - pivot)); }
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += (offset * (pivot));
            }
        }

        // In local space: size is the parent's rect size times the anchor spread plus sizeDelta; the pivot sits at the origin.
        public Rect rect
        {
            get
            {
                var size = sizeDelta;
                if (parentT is RectTransform p)
                {
                    size += (p.rect.size * (anchorMax - anchorMin));
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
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
            var a = new Vector2(anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x, anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y);
            return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
        }

        internal override Vector3 LocalPositionValue
        {
            get
            {
                var p = AnchorReference() + anchoredPosition;
                return new Vector3(p.x, p.y, m_z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
                m_z = value.z;
            }
        }

        internal override void CopyFrom(Transform other)
        {
            if (other is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
            }
            base.CopyFrom(other);
        }
    }
}
