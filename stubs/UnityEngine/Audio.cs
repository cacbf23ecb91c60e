// Stand-in for Unity's audio (UnityEngine: AudioClip, AudioSource); holds state only, plays no audio and writes "♪ <clip name>" for each clip that starts.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        /// <summary>
        /// Seconds the clip lasts.
        /// </summary>
        public float length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }
    }

    /// <summary>
    /// Each clip that starts playing, from Play, PlayDelayed once its delay has passed, or
    /// PlayOneShot, is written as one line. A disabled or inactive source plays nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;

        private bool m_Playing;
        private float m_Elapsed;
        private bool m_Delayed;
        private float m_DelayLeft;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        /// <summary>
        /// True while the source's clip plays, or waits to start after PlayDelayed.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Playing || m_Delayed; }
        }

        public void Play()
        {
            m_Delayed = false;
            if (m_Clip == null || !CanPlay())
            {
                return;
            }
            StartClip();
        }

        /// <summary>
        /// Starts the clip after delay seconds of game time; Stop before then cancels it.
        /// </summary>
        public void PlayDelayed(float delay)
        {
            if (delay <= 0f)
            {
                Play();
                return;
            }
            m_Playing = false;
            if (m_Clip == null || !CanPlay())
            {
                m_Delayed = false;
                return;
            }
            m_Delayed = true;
            m_DelayLeft = delay;
        }

        /// <summary>
        /// Plays the clip once over whatever the source plays; the source's clip is untouched.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !CanPlay())
            {
                return;
            }
            Engine.Log("♪ " + clip.name);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Delayed = false;
        }

        bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        void StartClip()
        {
            m_Playing = true;
            m_Elapsed = 0f;
            Engine.Log("♪ " + m_Clip.name);
        }

        internal override void EngineUpdate()
        {
            if (m_Delayed)
            {
                m_DelayLeft -= Time.deltaTime;
                if (m_DelayLeft <= 0.0001f)
                {
                    m_Delayed = false;
                    if (m_Clip != null)
                    {
                        StartClip();
                    }
                }
                return;
            }
            if (m_Playing && !m_Loop)
            {
                m_Elapsed += Time.deltaTime;
                if (m_Clip == null || m_Elapsed >= m_Clip.length - 0.0001f)
                {
                    m_Playing = false;
                }
            }
        }

        internal override void OnEngineDisable()
        {
            Stop();
        }
    }
}
