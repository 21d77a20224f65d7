// Stand-in for Unity's UnityEngine.Shader (engine not available here): shaders found by name, property names to stable ids; compiles nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> m_Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> m_Shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (!m_Shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                m_Shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            if (!m_Ids.TryGetValue(name, out int id))
            {
                id = m_Ids.Count + 1;
                m_Ids[name] = id;
            }
            return id;
        }
    }
}
