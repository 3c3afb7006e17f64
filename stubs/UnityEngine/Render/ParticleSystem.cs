// Stand-in for Unity's UnityEngine.ParticleSystem (no particles): plays for main.duration seconds of simulated time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        float m_Duration = 5f;
        bool m_Playing;
        float m_StartTime;

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }
        }

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return m_Playing && Time.time - m_StartTime < m_Duration; } }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        /// <summary>
        /// Here "alive" means playing within the duration; Unity also counts particles still living
        /// after emission ends.
        /// </summary>
        public bool IsAlive(bool withChildren = true)
        {
            if (!withChildren) return isPlaying;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                if (ps.isPlaying) return true;
            return false;
        }
    }
}
