/*
 * Game-over variant of ResultCanvas. On each enable it fills the result display and the gambit
 * slots, then reveals the canvas through Appear after a delay. That delay is nonzero only in
 * crumble mode. Localized texts are applied 0.1 s after enabling, and in demo mode
 * CO_CheckIfOpenCallToAction is also started with 3.
 */
using System.Collections;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class LoseCanvas : ResultCanvas
    {
        private void OnEnable()
        {
            var delay = 0f;
            // Without crumble mode the delay stays 0 and CO_Appear waits WaitForSeconds(0) before
            // Appear.
            if (SingletonMonoBehaviour<CrumbleManager>.Instance.CrumbleMode)
            {
                delay += SingletonMonoBehaviour<FlowManager>.Instance.UIApparitionDelayLose;
            }

            Initialize();
            // Fills the gambit slots before CO_Appear runs Appear, since
            // GameOverGambitDisplayer.Show needs them initialized.
            m_GameOverGambitDisplayer.Initialize();

            StartCoroutine(CO_Appear(delay));
            StartCoroutine(CO_Traduction(0.1f));

            if (SingletonMonoBehaviour<GameManager>.Instance.Demo)
            {
                StartCoroutine(CO_CheckIfOpenCallToAction(3));
            }
        }

        private IEnumerator CO_Appear(float delay)
        {
            yield return new WaitForSeconds(delay);

            Appear();
        }

        private IEnumerator CO_Traduction(float delay)
        {
            yield return new WaitForSeconds(delay);
            Traduction();
        }

        /// <summary>
        /// Fills the header and button labels from the "lose", "pause-menu", "start-run",
        /// "strains-infos" and "end-result" sections of the current translation.
        /// </summary>
        protected override void Traduction()
        {
            var localisation = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            m_HeaderText.text = localisation["lose"]["gameover"];

            m_TXT_MainMenu.text = localisation["pause-menu"]["main-menu"];
            m_TXT_NewRun.text = localisation["start-run"]["start-run"];
            m_TXT_StrainSelection.text = localisation["strains-infos"]["selection"];
            m_Seed.text = localisation["end-result"]["seed"];
            m_Copy.text = localisation["end-result"]["copy"];
        }
    }
}
