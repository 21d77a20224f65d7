// Stand-in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup and its Horizontal/Vertical kinds (engine not available here): hold their spacing and lay their active children out one after another along their axis (left to right, top to bottom), each its width or height and the spacing apart; sizes are not fitted.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }

        protected abstract bool IsVertical { get; }

        // As Unity rebuilds the layout once a frame, before the canvas is drawn.
        private void LateUpdate()
        {
            float offset = 0f;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                Vector2 size = child is RectTransform rect ? rect.sizeDelta : Vector2.zero;
                child.localPosition = IsVertical ? new Vector3(0f, -offset, child.localPosition.z) : new Vector3(offset, 0f, child.localPosition.z);
                offset += (IsVertical ? size.y : size.x) + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool IsVertical => false;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool IsVertical => true;
    }
}
