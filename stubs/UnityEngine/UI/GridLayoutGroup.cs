// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (engine not available here): holds its spacing; nothing is laid out.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;

        public Vector2 spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }
    }
}
