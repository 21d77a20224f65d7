/*
 * Switches a launch button between an active and an inactive look. EnableButton and DisableButton
 * each toggle the text animation, pointer event handling, outline and shadow together, and swap
 * the button and text colours between the serialized default and disabled pairs.
 */
using Febucci.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class ButtonLaunchGameBehaviour : MonoBehaviour
    {
        [SerializeField] private Color m_DefaultColor = Color.red;
        [SerializeField] private Color m_DisabledColor = Color.grey;
        [SerializeField] private Color m_DefaultColorText = Color.red;
        [SerializeField] private Color m_DisabledColorText = Color.grey;
        [SerializeField] private Outline m_Outline;
        [SerializeField] private Shadow m_Shadow;
        [SerializeField] private Image m_ButtonVisual;
        [SerializeField] private TMP_Text m_Text;
        [SerializeField] private EventTrigger m_EventTrigger;
        [SerializeField] private TextAnimator_TMP m_TextAnimator;

        public void EnableButton()
        {
            m_TextAnimator.enabled = true;
            m_EventTrigger.enabled = true;
            m_Outline.enabled = true;
            m_Shadow.enabled = true;
            
            m_ButtonVisual.color = m_DefaultColor;
            m_Text.color = m_DefaultColorText;
        }
        
        /// <summary>
        /// The EventTrigger is turned off along with the visual effects, so the button's pointer
        /// callbacks stop together with its look. Only the colours carry over from the inspector
        /// fields.
        /// </summary>
        public void DisableButton()
        {
            m_TextAnimator.enabled = false;
            m_EventTrigger.enabled = false;
            m_Outline.enabled = false;
            m_Shadow.enabled = false;
            
            m_ButtonVisual.color = m_DisabledColor;
            m_Text.color = m_DisabledColorText;
        }
    }
}
