// Stand-in for TextMesh Pro's TMPro.TMP_Text (package not available here): holds its string, font and visible-character count, draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private int m_maxVisibleCharacters = 99999;

        /// <summary>
        /// Setting text here only stores it; TextMesh Pro would also mark the text for
        /// regeneration.
        /// </summary>
        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set => m_fontAsset = value;
        }

        public float alpha
        {
            get => color.a;
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public int maxVisibleCharacters
        {
            get => m_maxVisibleCharacters;
            set => m_maxVisibleCharacters = value;
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
