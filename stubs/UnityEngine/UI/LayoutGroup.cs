// Stand-in for Unity's UnityEngine.UI.LayoutGroup (engine not available here): holds padding and child alignment; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get => m_Padding;
            set => m_Padding = value;
        }

        public TextAnchor childAlignment
        {
            get => m_ChildAlignment;
            set => m_ChildAlignment = value;
        }
    }
}
