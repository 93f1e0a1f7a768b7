/*
 * Wraps a UI Text whose font shrinks to fit a maximum width. Setting text resets the size to
 * MaxSize and scales it down in proportion when the text is too wide. It then sizes the rect to
 * the result and repositions any attached FollowText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Default.Utils
{
    public class NameTextField : MonoBehaviour
    {
        public int MinSize;
        public int MaxSize;
        public float MaxWidth;
        public FollowText AttachedFollowText;

        private Text textComponent;

        public Text TextComponent
        {
            get
            {
                return textComponent;
            }
        }

        public string text
        {
            get
            {
                CheckTextComponent();
                return textComponent.text;
            }
            set
            {
                CheckTextComponent();
                textComponent.text = value;
                RefreshSize();
            }
        }

        void Awake()
        {
            CheckTextComponent();
        }

        [ContextMenu("Refresh Size")]
        public void RefreshSize()
        {
            // RefreshSize uses textComponent directly, so Awake or the text property must have
            // found it first.
            if (textComponent.fontSize != MaxSize)
            {
                textComponent.fontSize = MaxSize;
            }
            float preferredWidth = textComponent.preferredWidth;
            if (preferredWidth > MaxWidth)
            {
                // Scales by the overshoot and truncates: MaxSize 40, MaxWidth 200 and a measured
                // 250 give 32; with MinSize 35 the floor wins and 35 is used.
                float convert = MaxSize * MaxWidth / preferredWidth;
                if (convert < MinSize)
                {
                    textComponent.fontSize = MinSize;
                }
                else
                {
                    textComponent.fontSize = (int)convert;
                }
            }
            // Width is set from the measurement at the final size, after any shrinking.
            textComponent.rectTransform.sizeDelta = new Vector2(textComponent.preferredWidth, textComponent.rectTransform.sizeDelta.y);
            if (AttachedFollowText != null)
            {
                AttachedFollowText.SetIcon();
            }
        }

        void CheckTextComponent()
        {
            if (textComponent == null)
            {
                textComponent = GetComponent<Text>();
            }
        }
    }
}
