/*
 * Shows a level number and widens its frame by a fixed step for each extra digit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.UnitsSelector
{
    public class LevelField : MonoBehaviour
    {
        [SerializeField]
        private Text textField;
        [SerializeField]
        private RectTransform scaledTransform;

        [SerializeField]
        private float baseWidth;
        [SerializeField]
        private float deltaWidth;


        public void Show(int level)
        {
            textField.text = level.ToString();
            // Width grows with the digit count: a level of 7 uses baseWidth, and a level of 25
            // uses baseWidth + deltaWidth. The height is kept.
            scaledTransform.sizeDelta = new Vector2(baseWidth + deltaWidth * (textField.text.Length - 1), scaledTransform.sizeDelta.y);
        }
    }
}
