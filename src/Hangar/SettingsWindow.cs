/*
 * Settings screen for sound, music and joystick centre lock, with a language switch. Refresh
 * brings the toggles and their on/off labels in line with the stored settings every time the
 * screen is shown. The toggle handlers write a setting and relabel their own toggle. Language
 * switches the language and rewrites every label.
 */
using UnityEngine;
using Dordevel;
using Dordevel.UI;
using UnityEngine.UI;
using Game.UI;

namespace Hangar
{
    public class SettingsWindow : AbstractScreen
    {
        [SerializeField]
        private Toggle sound;
        [SerializeField]
        private Toggle music;
        [SerializeField]
        private Text soundText;
        [SerializeField]
        private Text musicText;
        [SerializeField]
        private Toggle lockJoystick;
        [SerializeField]
        private Text lockJoystickText;
        [SerializeField]
        private Text languageText;

        /// <summary>
        /// A sound or music level above 0 counts as on.
        /// </summary>
        public void Refresh()
        {
            sound.isOn = Dordevel.SoundManager.GetSoundLevel() > 0;
            music.isOn = Dordevel.SoundManager.GetMusicLevel() > 0;
            lockJoystick.isOn = InputJoystick.LockCenter;
            // Labels use the localized on/off strings in upper case.
            soundText.text = Localizator.s(sound.isOn ? "on" : "off").ToUpper();
            musicText.text = Localizator.s(music.isOn ? "on" : "off").ToUpper();
            lockJoystickText.text = Localizator.s(lockJoystick.isOn ? "on" : "off").ToUpper();
            // Hides the language row by deactivating the label's parent object.
            languageText.transform.parent.gameObject.active = false;
        }

        public override void Show(object[] args = null)
        {
            Refresh();
            base.Show(args);
        }

        /// <summary>
        /// Sets the level to full (1) or muted (0). The label follows the toggle's isOn rather than
        /// the state argument.
        /// </summary>
        public void Sound(bool state)
        {
            if (state)
            {
                Dordevel.SoundManager.SetSoundLevel(1);
            }
            else
            {
                Dordevel.SoundManager.SetSoundLevel(0);
            }
            soundText.text = Localizator.s(sound.isOn ? "on" : "off").ToUpper();
        }
        public void Music(bool state)
        {
            if (state)
            {
                Dordevel.SoundManager.SetMusicLevel(1);
            }
            else
            {
                Dordevel.SoundManager.SetMusicLevel(0);
            }
            musicText.text = Localizator.s(music.isOn ? "on" : "off").ToUpper();
        }
        public void LockJoystick(bool state)
        {
            // Writes the joystick centre lock setting directly.
            InputJoystick.LockCenter = state;
            lockJoystickText.text = Localizator.s(lockJoystick.isOn ? "on" : "off").ToUpper();
        }
        public void Language()
        {
            // Switches between Russian and English. Any language other than Russian switches to
            // Russian.
            Localizator.SetLanguage(Localizator.GetLanguage() == SystemLanguage.Russian ? SystemLanguage.English : SystemLanguage.Russian);
            languageText.text = Localizator.GetLanguage() == SystemLanguage.Russian ? "РУССКИЙ" : "ENGLISH";
            // The on/off labels are rebuilt so they appear in the newly chosen language.
            soundText.text = Localizator.s(sound.isOn ? "on" : "off").ToUpper();
            musicText.text = Localizator.s(music.isOn ? "on" : "off").ToUpper();
            lockJoystickText.text = Localizator.s(lockJoystick.isOn ? "on" : "off").ToUpper();
        }
    }
}
