// Stand-in for Unity's UnityEngine.AudioSource (engine not available here): plays its clip over simulated (unscaled) time, as Unity's
// audio ignores Time.timeScale, so isPlaying ends when a non-looping clip has run out; holds its settings; makes no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_Position;
        private double m_ResumedAt;
        private AnimationCurve[] m_CustomCurves = new AnimationCurve[4];

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !m_Paused && !loop && time >= clip.length)
                {
                    m_Playing = false;
                }
                return m_Playing && !m_Paused;
            }
        }

        public float time
        {
            get
            {
                if (!m_Playing || m_Paused)
                {
                    return m_Position;
                }
                // Negative pitch still moves time forward here, by its absolute value, whereas
                // Unity plays the clip backwards.
                float position = m_Position + (float)(Time.unscaledTimeAsDouble - m_ResumedAt) * System.Math.Abs(pitch);
                return loop && clip.length > 0f ? position % clip.length : position;
            }
            set
            {
                m_Position = value;
                m_ResumedAt = Time.unscaledTimeAsDouble;
            }
        }

        /// <summary>
        /// Unity warns and does not play a disabled AudioSource, but this stub starts play whatever
        /// the enabled state; with no clip it only returns.
        /// </summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            m_Playing = true;
            m_Paused = false;
            time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Position = 0f;
        }

        public void Pause()
        {
            if (m_Playing && !m_Paused)
            {
                m_Position = time;
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            if (m_Paused)
            {
                m_Paused = false;
                m_ResumedAt = Time.unscaledTimeAsDouble;
            }
        }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
        {
            m_CustomCurves[(int)type] = curve;
        }

        public AnimationCurve GetCustomCurve(AudioSourceCurveType type)
        {
            return m_CustomCurves[(int)type] ?? new AnimationCurve();
        }
    }
}
