// Stand-in for Unity's UnityEngine.SpriteRenderer (engine not available here): holds its sprite, colour and mask interaction; draws nothing.
namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;
        private SpriteMaskInteraction m_MaskInteraction;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public SpriteMaskInteraction maskInteraction
        {
            get { return m_MaskInteraction; }
            set { m_MaskInteraction = value; }
        }
    }
}
