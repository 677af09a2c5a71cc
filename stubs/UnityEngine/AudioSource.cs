// Stand-in for the Unity engine (UnityEngine.dll): AudioSource and AudioListener. No sound is made: a source keeps its
// clip, volume, pitch and loop, and reports isPlaying until the clip's length (over pitch) has passed in simulated time.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

    public sealed partial class AudioSource : Behaviour
    {
        float m_StartTime = -1f, m_PausedAt = -1f, m_OneShotEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        float m_Volume = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

        float Duration { get { return clip == null ? 0f : clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)); } }

        public bool isPlaying
        {
            get
            {
                if (m_OneShotEnd > Time.time) return true;
                if (m_StartTime < 0f || m_PausedAt >= 0f) return false;
                if (loop && clip != null) return true;
                return Time.time - m_StartTime < Duration;
            }
        }

        public float time
        {
            get
            {
                if (m_StartTime < 0f || clip == null || clip.length <= 0f) return 0f;
                float t = ((m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_StartTime) * Mathf.Abs(pitch);
                return loop ? Mathf.Repeat(t, clip.length) : Mathf.Min(t, clip.length);
            }
            set { m_StartTime = Time.time - value / Mathf.Max(0.01f, Mathf.Abs(pitch)); }
        }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { time = clip == null || clip.frequency == 0 ? 0f : (float)value / clip.frequency; }
        }

        public void Play() { m_StartTime = Time.time; m_PausedAt = -1f; }
        /// <summary>
        /// The delay argument is ignored and playback starts at once, whereas Unity's Play(ulong)
        /// waits that many samples, counted at 44.1 kHz, before starting.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { m_StartTime = Time.time + delay; m_PausedAt = -1f; }
        /// <summary>
        /// The time argument is ignored and playback starts at once, whereas Unity's PlayScheduled
        /// starts the clip at that absolute time on the AudioSettings.dspTime clock.
        /// </summary>
        public void PlayScheduled(double time) { Play(); }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float end = Time.time + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
            if (end > m_OneShotEnd) m_OneShotEnd = end;
        }

        public void Stop() { m_StartTime = -1f; m_PausedAt = -1f; m_OneShotEnd = -1f; }
        public void Pause() { if (m_StartTime >= 0f && m_PausedAt < 0f) m_PausedAt = Time.time; }

        public void UnPause()
        {
            if (m_PausedAt < 0f) return;
            m_StartTime += Time.time - m_PausedAt;
            m_PausedAt = -1f;
        }

        /// <summary>
        /// Both overloads do nothing in this stub, whereas Unity creates a temporary object at the
        /// position with its own AudioSource, plays the clip there and destroys that object when
        /// the clip ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        internal override void RefreshState()
        {
            if (playOnAwake && clip != null && isActiveAndEnabled && m_StartTime < 0f) Play();
            if (!isActiveAndEnabled) Stop();
        }
    }

    public sealed partial class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        static AudioListener() { Engine.ResetHooks += () => { s_Volume = 1f; pause = false; }; }

        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
        public static bool pause { get; set; }
        /// <summary>
        /// Both methods only fill the buffer with zeros, whereas Unity copies the listener's
        /// current output samples, or their spectrum, into it.
        /// </summary>
        public static void GetOutputData(float[] samples, int channel) { System.Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { System.Array.Clear(samples, 0, samples.Length); }
    }

    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }
}
