using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Plays sounds, by name from Data.SoundList or by clip, and one music track at a time. The
    /// sound and music levels are device settings kept in PlayerPrefs.
    /// </summary>
    public static class SoundManager
    {
        private const string keySoundLevel = "SoundManager_SoundLevel";
        private const string keyMusicLevel = "SoundManager_MusicLevel";

        private static AudioSource music;

        public static void Play(string name)
        {
            Play(name, false);
        }

        /// <summary>
        /// Returns the playing source, so a looped sound can be stopped; an unknown name plays
        /// nothing and returns null.
        /// </summary>
        public static AudioSource Play(string name, bool loop)
        {
            AudioClip clip = Data.SoundList.GetSound(name);
            if (clip == null)
            {
                return null;
            }

            return Play(clip, Vector3.zero, loop);
        }

        /// <summary>
        /// Each sound gets a source of its own at position, removed once a one-shot clip ends.
        /// </summary>
        public static AudioSource Play(AudioClip clip, Vector3 position, bool loop)
        {
            if (clip == null)
            {
                return null;
            }

            AudioSource source = new GameObject(clip.name).AddComponent<AudioSource>();
            source.transform.position = position;
            source.clip = clip;
            source.loop = loop;
            source.volume = GetSoundLevel();
            source.Play();

            if (!loop)
            {
                Object.Destroy(source.gameObject, clip.length);
            }

            return source;
        }

        /// <summary>
        /// Plays one of the clips, picked at random.
        /// </summary>
        public static AudioSource Play(AudioClip[] clips, Vector3 position, bool loop)
        {
            if (clips == null || clips.Length == 0)
            {
                return null;
            }

            return Play(clips[Random.Range(0, clips.Length)], position, loop);
        }

        public static void PlayClick()
        {
            Play("click");
        }

        /// <summary>
        /// Loops the named track; the same track already playing goes on without a restart.
        /// </summary>
        public static void PlayMusic(string name)
        {
            if (music == null)
            {
                music = new GameObject("Music").AddComponent<AudioSource>();
                Object.DontDestroyOnLoad(music.gameObject);
                music.loop = true;
            }

            AudioClip clip = Data.SoundList.GetSound(name);
            if (music.clip == clip && music.isPlaying)
            {
                return;
            }

            music.clip = clip;
            music.volume = GetMusicLevel();
            music.Play();
        }

        public static float GetSoundLevel()
        {
            return PlayerPrefs.GetFloat(keySoundLevel, 1f);
        }

        public static void SetSoundLevel(float level)
        {
            PlayerPrefs.SetFloat(keySoundLevel, level);
            PlayerPrefs.Save();
        }

        public static float GetMusicLevel()
        {
            return PlayerPrefs.GetFloat(keyMusicLevel, 1f);
        }

        public static void SetMusicLevel(float level)
        {
            PlayerPrefs.SetFloat(keyMusicLevel, level);
            PlayerPrefs.Save();

            if (music != null)
            {
                music.volume = level;
            }
        }
    }
}
