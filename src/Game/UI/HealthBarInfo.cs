/*
 * Shows an icon and caption in the health bar, and toggles the whole object's active state; Show
 * fills both fields before activating.
 */
using Game.Unit;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class HealthBarInfo : MonoBehaviour
    {
        [SerializeField]
        Image icon;
        [SerializeField]
        Text text;

        public void Show(Sprite icon, string text)
        {
            this.icon.sprite = icon;
            // With a null sprite the Image is disabled, so only the text shows.
            this.icon.enabled = icon != null;

            this.text.text = text;

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
