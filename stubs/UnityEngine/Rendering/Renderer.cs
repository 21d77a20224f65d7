// Stand-in for Unity's UnityEngine.Renderer (engine not available here): enabled, material (instanced on first read) and sorting order;
// draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material m_Material;
        private bool m_MaterialInstanced;
        private int m_SortingOrder;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material material
        {
            get
            {
                if (!m_MaterialInstanced)
                {
                    m_Material = m_Material == null ? new Material() : new Material(m_Material);
                    m_MaterialInstanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_MaterialInstanced = true;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                m_MaterialInstanced = false;
            }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
