// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup (engine not available here): a group of its mixer (a blank one unless set).
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        private AudioMixer m_AudioMixer;

        public AudioMixer audioMixer
        {
            get
            {
                if (m_AudioMixer == null)
                {
                    m_AudioMixer = new AudioMixer();
                }
                return m_AudioMixer;
            }
            // Unity's audioMixer has no setter.
            set { m_AudioMixer = value; }
        }
    }
}
