/*
 * Fills one stat row of the upgrade panel. Show writes the label and value text. When the optional
 * icon, name and info-button fields are wired, it also sets the icon and hides the name or the
 * button if its string is null or empty. It stores the info text, which ShowInfo later shows in a
 * popup anchored at the button.
 */
using UnityEngine;
using UnityEngine.UI;
using Default.Utils;

namespace Hangar.UnitUpgrade
{
    public class AbilityInfo : MonoBehaviour
    {
        [SerializeField] private NameTextField label;
        [SerializeField] private Text value;
        [SerializeField] private NameTextField name;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject infoButton;

		private string info;

        public void Show(string label, string value, Sprite icon = null, string name = null, string info = null)
        {
            this.label.text = label;
            this.value.text = value;
            if (this.icon)
			{
				this.icon.sprite = icon;
			}
			if (this.name)
			{
				this.name.gameObject.SetActive(!string.IsNullOrEmpty(name));
				this.name.text = name;
			}
			if (infoButton)
			{
				infoButton.SetActive(!string.IsNullOrEmpty(info));
				this.info = info;
			}
        }

		public void ShowInfo()
		{
			NotePopup.Show(infoButton.transform.position, new Vector3(30, 30), NotePopup.Allow.RightBottom, this.info);
		}
    }
}
