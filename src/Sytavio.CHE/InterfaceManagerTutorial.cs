/*
 * Singleton that fades an intro black overlay out and starts the music, swaps between the choice
 * and tutorial canvases, and leaves for the game scene after fading the overlay back in and the
 * music out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class InterfaceManagerTutorial : SingletonMonoBehaviour<InterfaceManagerTutorial>
    {
        [SerializeField] private GameObject m_CNV_Choice;
        [SerializeField] private GameObject m_CNV_Tutorial;
        [SerializeField] private Image m_Background;
        [SerializeField] private AudioSource m_AudioSource;

        private void Start()
        {
            m_Background.color = Color.black;
            m_Background.DOFade(0, .65f).SetDelay(1f);
            m_AudioSource.Play();
        }
        public void ShowChoicesCanvas()
        {
            m_CNV_Choice.SetActive(true);
            m_CNV_Tutorial.SetActive(false);
        }

        public void ShowTutorialCanvas()
        {
            m_CNV_Choice.SetActive(false);
            m_CNV_Tutorial.SetActive(true);
        }

        public void LoadGameScene()
        {
            // Letting the overlay catch raycasts blocks clicks on the UI beneath it during the
            // transition.
            m_Background.raycastTarget = true;
            m_Background.DOKill();
            m_Background.DOFade(1, .25f);
            m_AudioSource.DOFade(0, .4f);
            // The method is looked up by name, so renaming LoadScene breaks this call; the 1 s
            // wait outlasts both fades.
            Invoke("LoadScene", 1f);
        }

        void LoadScene()
        {
            SceneManager.LoadScene(1);
        }
    }
}
