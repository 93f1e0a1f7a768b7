/*
 * Keeps the player's nickname input in line with the stored name and the allowed length. Start
 * fills the field from the stored name and runs the same check that OnEdit runs while typing.
 * OnEditEnd writes the text back only when it is 3 to 11 characters long.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayerInfo;
using Dordevel;


namespace Hangar
{
    public class NameEdit : MonoBehaviour
    {

        [SerializeField]
        private InputField inputField;
        [SerializeField]
        private Text warningText;


        void Start()
        {
            // The stored name may be longer than the field allows, so only its first 11 characters
            // are shown. This is the same cut PlayerBar makes.
            if (PlayerInfo.PlayerStatistics.Name.Length > 11)
            {
                inputField.text = PlayerInfo.PlayerStatistics.Name.Substring(0, 11);
            }
            else
            {
                inputField.text = PlayerInfo.PlayerStatistics.Name;
            }
            // Runs the check once at start so the warning matches the prefilled text before the
            // user types.
            OnEdit();
        }

        public void OnEdit()
        {
            // Fewer than 3 characters shows the warning; 3 or more hides it. The upper limit is
            // not checked here.
            if (inputField.text.Length < 3)
            {
                warningText.text = Localizator.s("warning_short_name");
                warningText.gameObject.SetActive(true);
            }
            else
            {
                warningText.gameObject.SetActive(false);
            }
        }
        public void OnEditEnd()
        {
            // Accepts lengths 3 to 11. Text outside that range is not saved, so the stored name
            // stays as it was even though the field still shows the rejected text.
            if (inputField.text.Length > 2 && inputField.text.Length < 12)
            {
                PlayerInfo.PlayerStatistics.Name = inputField.text;
                Amplitude.Instance.logEvent("nick_changed");
            }
        }


    }
}
