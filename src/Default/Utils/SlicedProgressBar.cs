/*
 * Shows progress by moving one horizontal anchor of the fill image, so the fill rect itself
 * resizes rather than being cropped.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Default.Utils
{
    public class SlicedProgressBar : MonoBehaviour
    {
        [SerializeField] Image back;
        [SerializeField] Image fill;

        public float fillAmount
        {
            set
            {
                float amout = value;
                if (amout < 0f)
                {
                    amout = 0f;
                }
                else if (amout > 1f)
                {
                    amout = 1f;
                }
                Vector2 pivot = fill.rectTransform.pivot;
                // Pivot x of at most 0.5 grows the fill from the left by moving anchorMax;
                // otherwise it grows from the right, so pivot 1 with amount 0.25 sets anchorMin to
                // 0.75. Input outside 0 to 1 is clamped first.
                if (pivot.x <= 0.5f)
                {
                    fill.rectTransform.anchorMax = new Vector2(amout, fill.rectTransform.anchorMax.y);
                }
                else
                {
                    fill.rectTransform.anchorMin = new Vector2(1f - amout, fill.rectTransform.anchorMin.y);
                }
                fill.rectTransform.offsetMax = new Vector2(0, fill.rectTransform.offsetMax.y);
            }
        }
    }
}
