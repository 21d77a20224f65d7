// Stand-in for Unity's UnityEngine.Material (engine not available here): holds its shader and its colour, float and texture properties; shades nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int m_ColorId = Shader.PropertyToID("_Color");

        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();

        public Material()
        {
        }

        /// <summary>
        /// Unity fills a new material's properties with the shader's defaults, but here the
        /// property tables start empty, so reads give 0, white or null until they are set.
        /// </summary>
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Textures = new Dictionary<int, Texture>(source.m_Textures);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(m_ColorId); }
            set { SetColor(m_ColorId, value); }
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            m_Floats[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            return m_Floats.TryGetValue(nameID, out float value) ? value : 0f;
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            m_Colors[nameID] = value;
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            return m_Colors.TryGetValue(nameID, out Color value) ? value : Color.white;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[Shader.PropertyToID(name)] = value;
        }

        public Texture GetTexture(string name)
        {
            return m_Textures.TryGetValue(Shader.PropertyToID(name), out Texture value) ? value : null;
        }
    }
}
