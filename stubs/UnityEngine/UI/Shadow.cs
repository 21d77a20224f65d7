// Stand-in for Unity's UnityEngine.UI.Shadow (engine not available here): holds its effect colour and distance, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }

        public Vector2 effectDistance
        {
            get => m_EffectDistance;
            set => m_EffectDistance = value;
        }
    }
}
