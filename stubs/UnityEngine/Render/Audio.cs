// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener (no audio device): what plays is kept as state by clip length.
namespace UnityEngine
{
    /// <summary>
    /// AudioClip.Create ignores stream here, while Unity uses it to choose a streamed clip.
    /// </summary>
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        bool m_Playing;
        float m_StartTime;

        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.time - m_StartTime < clip.length); }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop() { m_Playing = false; }

        /// <summary>
        /// This stub does nothing here, unlike Unity, which plays the clip once at volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class AudioListener : Behaviour { }
}
