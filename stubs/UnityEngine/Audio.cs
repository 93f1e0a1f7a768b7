// Stands in for Unity's AudioSource and AudioClip: no sound is output; a source plays from Play until Stop, or until its clip's length has passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; a blank clip has no length.
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        // A looping source, or one whose clip has no length, plays until stopped; otherwise until the clip's length of real time passes.
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0f && Time.unscaledTimeD - startedAt >= clip.length)
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTimeD;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
