/*
 * Runs the win screen after a successful run. It plays the win particles and starts coroutines:
 * one builds and reveals the result panel, one awards gambit medals, and in demo builds one checks
 * for the call to action. The reveal fills the panel, applies the localized texts and shows it.
 * Outside demo, a second later it opens the strain unlock panel when that panel reports something
 * to show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class SuccessCanvas : ResultCanvas
    {
        [SerializeField] private CanvasStrainUnlock m_CanvasStrainUnlock;
        [SerializeField] private ParticleSystem m_PS_Win;

        private void OnEnable()
        {
            m_PS_Win.Play();
            float delay = 0;
            // In crumble mode the reveal waits for the flow's lose-apparition delay; otherwise
            // there is no extra delay.
            if (CrumbleManager.Instance.CrumbleMode)
            {
                delay += FlowManager.Instance.UIApparitionDelayLose;
            }
            StartCoroutine(CO_SetUpApparition(delay));
            if (GameManager.Instance.Demo)
            {
                StartCoroutine(CO_CheckIfOpenCallToAction(3));
            }
            StartCoroutine(CO_GiveMedals(0.2f));
        }

        private IEnumerator CO_GiveMedals(float delay)
        {
            yield return new WaitForSeconds(delay);
            foreach (string pieceName in DataManager.Instance.Data.GambitUsedToWinABoss)
            {
                // Entries named lock_1, lock_2 or lock_3 get no medal.
                if(pieceName.Equals("lock_1") || pieceName.Equals("lock_2") || pieceName.Equals("lock_3"))
                    continue;
                GambitMedal medal;
                switch (DataManager.Instance.Data.CurrentDifficulty)
                {
                    // yield break ends the whole coroutine, so under CUSTOM no medal is set and
                    // the achievement check below is skipped. The exception is an empty list: the
                    // loop never runs, so the check still fires.
                    case DIFFICULTY.CUSTOM: yield break;
                    case DIFFICULTY.PAWN:
                        medal = GambitMedal.PAWN;
                        break;
                    case DIFFICULTY.ROOK:
                        medal = GambitMedal.ROOK;
                        break;
                    case DIFFICULTY.KNIGHT:
                        medal = GambitMedal.KNIGHT;
                        break;
                    case DIFFICULTY.BISHOP:
                        medal = GambitMedal.BISHOP;
                        break;
                    case DIFFICULTY.QUEEN:
                        medal = GambitMedal.QUEEN;
                        break;
                    case DIFFICULTY.KING:
                        medal = GambitMedal.KING;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                GambitMedalManager.Instance.SetMedals(pieceName, medal);
            }
            // Invoked once, after every medal for this win has been set.
            AchievementCheckerManager.Instance.OnCheckMedals?.Invoke();
        }

        private IEnumerator CO_SetUpApparition(float delay)
        {
            Initialize();
            m_GameOverGambitDisplayer.Initialize();
            // The second wait subtracts this 0.1 s so Appear lands about delay seconds after
            // start; for example, delay 0.5 gives 0.1 + 0.4.
            yield return new WaitForSeconds(0.1f);
            Traduction();
            yield return new WaitForSeconds(delay - 0.1f);
            Appear();
            if (GameManager.Instance.Demo)
            {
                yield break;
            }
            yield return new WaitForSeconds(1f);
            // Initialize reports whether the unlock panel should open, and the panel is activated
            // only when it returns true.
            if (m_CanvasStrainUnlock.Initialize())
            {
                m_CanvasStrainUnlock.gameObject.SetActive(true);
            }
        }

        protected override void Traduction()
        {
            JSONNode node = LocalizationManager.Instance.GetTraduction();
            m_HeaderText.text =  (string) node["win"]["success"];
            m_TXT_MainMenu.text = (string) node["pause-menu"]["main-menu"];
            m_TXT_NewRun.text = (string) node["start-run"]["start-run"];
            m_TXT_StrainSelection.text = (string) node["strains-infos"]["selection"];
            m_Seed.text = (string) node["end-result"]["seed"];
            m_Copy.text = (string) node["end-result"]["copy"];
        }

        private void OnDisable()
        {
            // Stops the win particles started in OnEnable.
            m_PS_Win.Stop();
        }
    }
}
