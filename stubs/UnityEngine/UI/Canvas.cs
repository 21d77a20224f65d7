// Stand-in for Unity's UnityEngine.Canvas (engine not available here): holds its sorting state, draws nothing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }

        public bool overrideSorting
        {
            get => m_OverrideSorting;
            set => m_OverrideSorting = value;
        }
    }
}
