/*
 * Shows a two-tab partner slide: each tab enables its own button and shows its crew group while
 * hiding the other's. Enabling the slide silently resets it to the first tab; clicks play the tab
 * sound.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE{
    public class PartnersSlide : MonoBehaviour{
        [SerializeField] private ButtonSettings m_Button_1;
        [SerializeField] private ButtonSettings m_Button_2;
        
        [SerializeField] private GameObject m_Crew_1;
        [SerializeField] private GameObject m_Crew_2;

        private void OnEnable(){
            m_Button_1.Enable();
            m_Button_2.Disable();
            m_Crew_1.SetActive(true);
            m_Crew_2.SetActive(false);
        }

        public void Button_1_Click() {
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_Button_1.Enable();
            m_Button_2.Disable();
            m_Crew_1.SetActive(true);
            m_Crew_2.SetActive(false);
        }

        /// <summary>
        /// Mirrors Button_1_Click, with the roles of the two buttons and crews swapped.
        /// </summary>
        public void Button_2_Click() {
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_Button_1.Disable();
            m_Button_2.Enable();
            m_Crew_1.SetActive(false);
            m_Crew_2.SetActive(true);
        }
    }
}
