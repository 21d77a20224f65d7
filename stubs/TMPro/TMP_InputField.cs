// Stand-in for TextMesh Pro's TMPro.TMP_InputField (package not available here): holds its text (mirrored to its text component) and its end-edit event.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? "";
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = m_Text;
                }
            }
        }

        public TMP_Text textComponent
        {
            get => m_TextComponent;
            set => m_TextComponent = value;
        }

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }
    }
}
