/*
 * Reads the state to return to when enabled and fills its two texts from the current translation.
 * Resume plays the close sound and returns to that stored state. MainMenu plays the same sound,
 * raises the back-to-menu event for its listeners, and only after that asks the game manager for
 * the menu.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    // The PAUSE screen (PauseButton opens it): back to the game, or back to the main menu, which tells the run's
    // objects through GameManager.OnBackToMenuFromPause.
    public class PauseCanvas : MonoBehaviour
    {
        #region SerializeFields

        [SerializeField] private TMP_Text m_TXT_Header;
        [SerializeField] private TMP_Text m_TXT_MainMenu;

        #endregion

        /// <summary>
        /// Captured in OnEnable rather than read on click, so Resume returns to the state that was
        /// current when the screen opened.
        /// </summary>
        private State m_PreviousState;

        #region Behaviour

        private void OnEnable()
        {
            m_PreviousState = GameManager.Instance.PreviousState;
            JSONNode translation = LocalizationManager.Instance.GetTraduction();
            // The header key sits under "Controller" and the button key under "pause-menu". Both
            // are read again on each enable, so a language change shows on the next opening.
            m_TXT_Header.text = (string) translation["Controller"]["pause"];
            m_TXT_MainMenu.text = (string) translation["pause-menu"]["main-menu"];
        }

        #endregion

        #region Buttons

        public void Resume()
        {
            AudioManager.Play(AudioEvents.Close);
            GameManager.Instance.BackToPreviousState(m_PreviousState);
        }

        public void MainMenu()
        {
            AudioManager.Play(AudioEvents.Close);
            GameManager.Instance.OnBackToMenuFromPause?.Invoke();
            GameManager.Instance.Menu();
        }

        #endregion
    }
}
