/*
 * Places this RectTransform beside a UI Text, on its left or right, at the text's rendered width
 * plus a gap. It can also shift the text by half of this element's width so the pair stays
 * centered. Start caches the rects and the text's starting position, and SetIcon does the
 * placement. SetIcon runs from Start, from OnEnable, from FixedUpdate whenever the text's
 * preferred width changes, and from callers such as NameTextField.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Default.Utils
{
    public class FollowText : MonoBehaviour
    {
        public enum Side
        {
            Right,
            Left
        }
        public Side side;
        public bool moveTextToCenter;
        /// <summary>
        /// Gap, in the parent's units, between the text's glyph edge and this element.
        /// </summary>
        public int spacing = 5;

        [SerializeField] private Text text;

        private RectTransform textRT;
        private RectTransform RT;

        private Image image;

        /// <summary>
        /// Width used by the last placement; FixedUpdate compares it with the live preferred width
        /// to spot text changes.
        /// </summary>
        private float m_TextWidth;
        /// <summary>
        /// Offsets for moveTextToCenter always start from this saved position, so repeated calls do
        /// not add up.
        /// </summary>
        private Vector2 m_TextAnchoredPostion;

        private void Start()
        {
            // Sets up once: Unity's Start after OnEnable's early call would store the shifted position.
            if (text != null && textRT == null)
            {
                textRT = text.GetComponent<RectTransform>();
                m_TextAnchoredPostion = new Vector2(textRT.anchoredPosition.x, textRT.anchoredPosition.y);
                RT = GetComponent<RectTransform>();
                SetIcon();
            }
        }

        private void FixedUpdate()
        {
            if (text != null && m_TextWidth != text.preferredWidth)
            {
                SetIcon();
            }
        }

        private void OnEnable()
        {
            SetIcon();
        }

        [ContextMenu("Update Icon Position")]
        public void SetIcon()
        {
            if (textRT == null)
            {
                // SetIcon can run from OnEnable before Start; calling Start here resolves the
                // rects first.
                Start();
            }
            // Without a text there is nothing to follow. A zero-width text rect means layout has
            // not run yet; m_TextWidth is left unchanged so FixedUpdate retries.
            if (textRT == null || textRT.rect.width == 0f)
            {
                return;
            }
            m_TextWidth = text.preferredWidth;
            if (side == Side.Right)
            {
                if (moveTextToCenter)
                {
                    textRT.anchoredPosition = new Vector2(m_TextAnchoredPostion.x - RT.sizeDelta.x / 2, m_TextAnchoredPostion.y);
                }
                // Pivot x of 0 makes the anchored position mark this element's left edge, so it
                // extends away from the text.
                RT.pivot = new Vector2(0, RT.pivot.y);
                if (text.alignment == TextAnchor.MiddleCenter || text.alignment == TextAnchor.LowerCenter || text.alignment == TextAnchor.UpperCenter)
                {
                    // Centered text: center of the rect, then half the glyph width out. For
                    // width 200, pivot 0.5, text 80, spacing 5: 0 + 40 + 5 = 45 past the text's x.
                    RT.anchoredPosition = new Vector2(textRT.rect.width * (0.5f - textRT.pivot.x) + m_TextWidth / 2 + spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
                }
                // Right-aligned text has no case on this side, so the icon's x stays as it was.
                if (text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.LowerLeft || text.alignment == TextAnchor.UpperLeft)
                {
                    // Offset from the text's anchored x: width 80, spacing 5 and x 10 give 95.
                    RT.anchoredPosition = new Vector2(m_TextWidth + spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
                }
            }
            else if (side == Side.Left)
            {
                if (moveTextToCenter)
                {
                    textRT.anchoredPosition = new Vector2(m_TextAnchoredPostion.x + RT.sizeDelta.x / 2, m_TextAnchoredPostion.y);
                }
                // Pivot x of 1 makes the anchored position mark this element's right edge.
                RT.pivot = new Vector2(1, RT.pivot.y);
                if (text.alignment == TextAnchor.MiddleCenter || text.alignment == TextAnchor.LowerCenter || text.alignment == TextAnchor.UpperCenter)
                {
                    // Mirror of the right-side centered case: with the same numbers the offset is
                    // 0 - 40 - 5 = -45.
                    RT.anchoredPosition = new Vector2(textRT.rect.width * (0.5f - textRT.pivot.x) - m_TextWidth / 2 - spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
                }
                if (text.alignment == TextAnchor.MiddleLeft || text.alignment == TextAnchor.LowerLeft || text.alignment == TextAnchor.UpperLeft)
                {
                    RT.anchoredPosition = new Vector2(-spacing + textRT.anchoredPosition.x, RT.anchoredPosition.y);
                }
                if (text.alignment == TextAnchor.MiddleRight || text.alignment == TextAnchor.LowerRight || text.alignment == TextAnchor.UpperRight)
                {
                    // Offset from the text's anchored x, going left by the width plus spacing:
                    // width 80, spacing 5 and x 0 give -85.
                    RT.anchoredPosition = new Vector2(-(m_TextWidth + spacing) + textRT.anchoredPosition.x, RT.anchoredPosition.y);
                }
            }
        }
    }
}
