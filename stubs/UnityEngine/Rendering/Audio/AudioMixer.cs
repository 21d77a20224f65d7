// Stand-in for Unity's UnityEngine.Audio.AudioMixer (engine not available here): stores its exposed parameters; mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            m_Parameters.TryGetValue(name, out value);
            return true;
        }
    }
}
