/*
 * Fills a reward display, changing the text only for a non-empty string and the icon only for a
 * present sprite, so omitted arguments keep earlier values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Hangar.CasePanel
{
    public class RewardField : MonoBehaviour
    {
        [SerializeField] private Text value;
        [SerializeField] private Image icon;
        
        public void Show(string value = null, Sprite icon = null)
        {
            if (!string.IsNullOrEmpty(value))
            {
                this.value.text = value;
            }

            if (icon)
            {
                this.icon.sprite = icon;
            }
        }
    }
}
