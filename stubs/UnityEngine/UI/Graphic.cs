// Stand-in for Unity's UnityEngine.UI.Graphic (engine not available here): colour, material and raycast settings of a UI element, drawn nowhere.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultGraphicMaterial;

        [SerializeField] private Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Vector4 m_RaycastPadding;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultGraphicMaterial == null)
                {
                    s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                }

                return s_DefaultGraphicMaterial;
            }
        }

        public virtual Color color
        {
            get => m_Color;
            // Unity's setter also marks the graphic's vertices dirty when the colour changes, so
            // that it is redrawn; this stub only stores the value.
            set => m_Color = value;
        }

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultGraphicMaterial;
            set => m_Material = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public Vector4 raycastPadding
        {
            get => m_RaycastPadding;
            set => m_RaycastPadding = value;
        }
    }
}
