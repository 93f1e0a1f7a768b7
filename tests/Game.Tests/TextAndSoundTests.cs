/*
 * Tests localization and sound on fresh devices: texts by key with English as the fallback, a
 * LocalizeText label that refreshes when its ID or the language changes, and sounds played by name
 * whose levels carry over to the next run on the same device.
 */
using Dordevel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TextAndSoundTests
    {
        [Fact]
        public void TextsAreLocalizedAndFollowTheLanguage()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ShowTexts);
        }

        static void ShowTexts()
        {
            Assert.Equal("Light Tank", Localizator.s("Tank_Light"));
            // An unknown key comes back unchanged.
            Assert.Equal("no such key", Localizator.localized("no such key"));

            LocalizeText label = new GameObject("Label").AddComponent<LocalizeText>();
            int localized = 0;
            label.OnLocalized.AddListener(() => localized++);
            // Setting the ID fills the label at once and fires OnLocalized; the text is then
            // cleared so the later check proves the language change wrote it again.
            label.ID = "Case0";
            Assert.Equal(Localizator.s("Case0"), label.Text.text);
            label.Text.text = "";

            // A language without texts of its own shows the English ones.
            Localizator.SetLanguage(SystemLanguage.Russian);
            Assert.Equal(Localizator.s("Case0"), label.Text.text);
            // One event for the ID and one for the language change.
            Assert.Equal(2, localized);
        }

        [Fact]
        public void SoundsPlayByNameAtTheSavedLevel()
        {
            FreshStart.NewDevice();
            FreshStart.Run(PlaySounds);
            FreshStart.Run(PlayMusicAgain);
        }

        static void PlaySounds()
        {
            // An unknown name gives null; a known one returns its playing AudioSource at the sound
            // level, here zero.
            Assert.Null(SoundManager.Play("no such sound", false));
            SoundManager.SetSoundLevel(0);
            AudioSource tick = SoundManager.Play("tick-tock", true);
            Assert.True(tick.isPlaying);
            Assert.Equal(0f, tick.volume);
            Assert.Equal("tick-tock", tick.clip.name);

            // After a frame the looping tick-tock object is still in the scene while no object
            // named click is found.
            SoundManager.PlayClick();
            Host.Frame();
            Assert.NotNull(GameObject.Find("tick-tock"));
            Assert.Null(GameObject.Find("click"));
            // The music level is set before quitting so the next run can read it back.
            SoundManager.SetMusicLevel(0.5f);
            Host.Quit();
        }

        static void PlayMusicAgain()
        {
            // The second run plays music at the 0.5 set before and still reports the sound level
            // of zero.
            SoundManager.PlayMusic("music_gameplay");
            AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.Equal(0.5f, music.volume);
            Assert.Equal(0f, SoundManager.GetSoundLevel());
        }
    }
}
