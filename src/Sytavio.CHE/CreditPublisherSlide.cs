/*
 * Shows a publisher credits slide with two tabs, each of which shows one crew group and hides the
 * other. Each enable resets the slide to the first tab and re-reads the two collaboration labels
 * from the "credits" translation section. Clicks play the tab sound and swap which button is
 * enabled and which crew is visible.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE{
    public class CreditPublisherSlide : MonoBehaviour {
        [SerializeField] private ButtonSettings m_StrayFawnButton;
        [SerializeField] private ButtonSettings m_SidekickButton;
        
        [SerializeField] private GameObject m_StrayFawnCrew;
        [SerializeField] private GameObject m_SidekickCrew;
        
        [SerializeField] private TMP_Text m_TXT_CollaborationWithINSTINCT3;
        [SerializeField] private TMP_Text m_TXT_CollaborationWithLayerApps;

        /// <summary>
        /// No sound plays here, unlike the click handlers, so reopening the slide is silent.
        /// </summary>
        private void OnEnable(){
            m_StrayFawnButton.Enable();
            m_SidekickButton.Disable();
            m_StrayFawnCrew.SetActive(true);
            m_SidekickCrew.SetActive(false);
            
            // The translation is looked up on every enable, so the labels follow a language
            // change.
            m_TXT_CollaborationWithINSTINCT3.text = LocalizationManager.Instance.GetTraduction()["credits"]["instinct3"];
            m_TXT_CollaborationWithLayerApps.text = LocalizationManager.Instance.GetTraduction()["credits"]["layerApps"];
        }

        public void StrayFawnClick() {
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_StrayFawnButton.Enable();
            m_SidekickButton.Disable();
            m_StrayFawnCrew.SetActive(true);
            m_SidekickCrew.SetActive(false);
        }

        /// <summary>
        /// Mirrors StrayFawnClick, with the roles of the two buttons and crews swapped.
        /// </summary>
        public void SidekickClick() {
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_StrayFawnButton.Disable();
            m_SidekickButton.Enable();
            m_StrayFawnCrew.SetActive(false);
            m_SidekickCrew.SetActive(true);
        }
    }
}
