/*
 * Runs the start-run panel. When enabled, it resets its tweens, shows the saved run's progress
 * from DataManager, slides the container in and fills the localized labels. NewRun starts an
 * unseeded run, a seeded run from the input field, or the difficulty screen when the strain and
 * tutorial flags allow it. A seed that fails to parse or is zero makes the field shake instead.
 * Continue, NewRun and Back each animate the container out over m_Delay and then hand control to
 * GameManager from a coroutine, so the exit animation plays before the scene changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Sytavio.Widgets;
using Sytavio.Module.Audio;
using Sytavio.Audio;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class StartRunCanvas : SingletonMonoBehaviour<StartRunCanvas>
    {
        [SerializeField] private GameObject m_HideContinueButton;
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_ContainerStartingPlace;
        [SerializeField] private Transform m_ContainerPlaceToReach;
        [SerializeField] private Image m_Background;
        [SerializeField] private GameObject m_RunInfo_1;
        [SerializeField] private GameObject m_RunInfo_2;
        [SerializeField] private Image[] m_PatDot;
        [SerializeField] private TMP_Text m_TXT_GameState;
        [SerializeField] private TMP_Text m_CurrentGame;
        [SerializeField] private TMP_Text m_CurrentRound;
        [SerializeField] private TMP_Text m_NewRun;
        [SerializeField] private TMP_Text m_Continue;
        [SerializeField] private TMP_Text m_NoRunInProgress;
        [SerializeField] private TMP_Text m_TXT_Seed;
        [SerializeField] private TMP_InputField m_InputField;
        [SerializeField] private Transform m_InputFieldDefaultPosition;
        [SerializeField] private FloatingTextSpawner m_TextSpawner;
        [SerializeField] private UnityEngine.UI.Selectable ContinueSelectable;
        [SerializeField] private Color m_PatColorDisable = Color.white;
        [SerializeField] private Color m_PatColorEnable = Color.white;
        [SerializeField] private Color m_InputFieldtextColor = Color.black;
        [SerializeField] private Color m_InputFieldtextColorError = Color.red;

        /// <summary>
        /// Wait before GameManager is called. It equals the 0.25 second exit tweens, so the switch
        /// happens as the container finishes scaling or sliding away.
        /// </summary>
        private float m_Delay = 0.25f;
        /// <summary>
        /// Blocks repeated Back presses while the exit coroutine is pending. OnEnable clears it, so
        /// it only lasts for one showing of the panel.
        /// </summary>
        private bool m_Back;


        private void OnEnable()
        {
            m_TextSpawner.Clear();
            m_Back = false;
            m_InputField.text = "";
            // Killing the fade before setting alpha to 0 stops an older fade from overwriting the
            // reset. The background then fades from 0 to 0.7.
            m_Background.DOKill();
            Color l_BackgroundColor = m_Background.color;
            l_BackgroundColor.a = 0f;
            m_Background.color = l_BackgroundColor;
            // The hiding overlay is active exactly when no run is saved. This matches the Continue
            // selectable being non-interactable in that case.
            m_HideContinueButton.SetActive(!DataManager.Instance.Data.RunInProgress);
            ContinueSelectable.interactable = DataManager.Instance.Data.RunInProgress;
            m_RunInfo_1.SetActive(DataManager.Instance.Data.RunInProgress);
            m_RunInfo_2.SetActive(DataManager.Instance.Data.RunInProgress);
            // Lights the first PatCount of three dots, so m_PatDot needs at least three entries.
            // For example, PatCount 2 enables dots 0 and 1 and disables dot 2.
            for (int i = 0; i < 3; i++)
            {
                m_PatDot[i].color = (i < DataManager.Instance.Data.PatCount) ? m_PatColorEnable : m_PatColorDisable;
            }
            // Every exit path scales the container to zero or moves it away. Without resetting
            // scale and position here, a re-enabled panel would stay invisible or offscreen.
            m_Container.DOKill();
            m_Container.localScale = Vector3.one;
            m_Container.localPosition = m_ContainerStartingPlace.localPosition;
            m_Container.DOLocalMove(m_ContainerPlaceToReach.localPosition, 0.25f).SetEase(Ease.OutBack);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.8f, 1.1f));
            m_Background.DOFade(0.7f, 0.25f);
            Traduction();
        }

        private void Traduction()
        {
            JSONNode lang = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            // INGAME has its own text, and the four shop-like states share one. Every other state
            // falls back to the placement text.
            m_TXT_GameState.text = DataManager.Instance.Data.CurrentRunState switch
            {
                State.INGAME => (string)lang["start-run"]["in-game-state"],
                State.SHOP or State.GACHAPON or State.WHEEL_GAME or State.PACHINKO => (string)lang["start-run"]["in-shop-state"],
                _ => (string)lang["start-run"]["in-placement-state"],
            };
            m_NewRun.text = lang["start-run"]["start-run"];
            m_Continue.text = lang["start-run"]["continue"];
            m_NoRunInProgress.text = lang["start-run"]["no-run"];
            m_TXT_Seed.text = lang["run-info"]["seed"];
            m_CurrentRound.text = lang["board-placement"]["round"];
            m_CurrentGame.text = lang["board-placement"]["game"];
            // Placeholders shown when no run is in progress.
            string l_CurrentRound = "-/5";
            string l_CurrentGame = "-/5";
            if (DataManager.Instance.Data.RunInProgress)
            {
                // Round and game are derived from CurrentWave with five games per round. For
                // example, wave 7 gives round 7/5+1 = 2 and game 7%5+1 = 3, shown as "2/5" and
                // "3/5".
                l_CurrentRound = (DataManager.Instance.Data.CurrentWave / 5 + 1).ToString() + "/5";
                // When TemporaryStrain[18] is set, the round total shown becomes 6 instead of 5.
                if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryStrain[18])
                    l_CurrentRound = (DataManager.Instance.Data.CurrentWave / 5 + 1).ToString() + "/6";
                l_CurrentGame = (DataManager.Instance.Data.CurrentWave % 5 + 1).ToString() + "/5";
            }
            // The localized label was reassigned just above, so appending here never stacks values
            // across repeated enables.
            m_CurrentRound.text += " " + l_CurrentRound;
            m_CurrentGame.text += " " + l_CurrentGame;
        }

        public void NewRun()
        {
            // An empty field means an unseeded run.
            if (m_InputField.text.Equals(""))
            {
                SelectionSound();
                if (DataManager.Instance.Data.AccessToStrain && DataManager.Instance.Data.TutorialDone_Playtest)
                {
                    StartCoroutine(CO_OpenDifficultyUI(m_Delay));
                    // Passes false and 0 so the difficulty screen starts without a seed. The
                    // screen itself opens after m_Delay.
                    InterfaceManager.Instance.InitializeDifficultySeed(false, 0);
                }
                else
                    StartCoroutine(CO_StartNewRun(m_Delay));

                m_Container.DOKill();
                m_Container.DOScale(Vector3.zero, m_Delay).SetEase(Ease.InBack);
                AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.5f, 0.8f));
            }
            else
            {
                uint l_seed;
                // TryParse fails on non-digits, negative numbers and values above uint.MaxValue.
                // Any failure falls through as seed 0.
                bool res = uint.TryParse(m_InputField.text, out l_seed);
                uint finalSeed;
                if (res == true)
                {
                    finalSeed = l_seed;
                }
                else
                {
                    Debug.Log(m_InputField.text);
                    finalSeed = 0;
                }

                // Zero is rejected as well, so typing "0" gets the same error feedback as
                // unparsable text.
                if (finalSeed > 0)
                {
                    SelectionSound();
                    if (DataManager.Instance.Data.AccessToStrain && DataManager.Instance.Data.TutorialDone_Playtest)
                    {
                        StartCoroutine(CO_OpenDifficultyUI(m_Delay));
                        InterfaceManager.Instance.InitializeDifficultySeed(true, finalSeed);
                    }
                    else
                        StartCoroutine(CO_StartNewRunSeeded(m_Delay, finalSeed));

                    m_Container.DOKill();
                    m_Container.DOScale(Vector3.zero, m_Delay).SetEase(Ease.InBack);
                    AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.5f, 0.8f));
                }
                else
                {

                    // Snapping the parent back to its default position before shaking keeps
                    // repeated shakes from leaving the field offset.
                    m_InputField.transform.parent.DOKill();
                    m_InputField.textComponent.DOKill();
                    m_InputField.transform.parent.position = m_InputFieldDefaultPosition.position;
                    m_InputField.transform.parent.DOShakePosition(0.4f, 30);
                    m_InputField.textComponent.DOKill();
                    // The text turns red over 0.3 seconds, then returns to the normal colour over
                    // 0.1 seconds after a 0.3 second delay.
                    m_InputField.textComponent.DOColor(m_InputFieldtextColorError, 0.3f);
                    m_InputField.textComponent.DOColor(m_InputFieldtextColor, 0.1f).SetDelay(0.3f);
                    AudioManager.Play(AudioEvents.Cancel, false, Random.Range(0.8f, 1.1f));
                }
            }
        }

        /// <summary>
        /// These coroutines wait out the exit tween before calling GameManager. NewRun starts
        /// exactly one of them, depending on the strain and tutorial flags.
        /// </summary>
        private IEnumerator CO_OpenDifficultyUI(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.Difficulty();
        }

        private IEnumerator CO_StartNewRunSeeded(float delay, uint _seed)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.StartNewSeededRun(_seed);
        }

        private IEnumerator CO_StartNewRun(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.StartNewRun();
        }

        public void Continue()
        {
            // The 2 second transition starts right away. LoadRun is only called after m_Delay,
            // once the container has scaled out.
            TransitionManager.Instance.Transition(2f);
            SelectionSound();
            m_Container.DOKill();
            m_Container.DOScale(Vector3.zero, m_Delay).SetEase(Ease.InBack);
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.5f, 0.8f));
            StartCoroutine(CO_LoadRun(m_Delay));
        }

        private IEnumerator CO_LoadRun(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.LoadRun();
        }



        /// <summary>
        /// Unlike the other exits, Back slides the container back to its starting place, reversing
        /// the entry move, instead of scaling it down.
        /// </summary>
        public void Back()
        {
            if (m_Back)
                return;
            m_Back = true;

            AudioManager.Play(AudioEvents.Cancel, false, Random.Range(0.8f, 1.1f));
            AudioManager.Play(AudioEvents.Swoosh, false, Random.Range(0.8f, 1.1f));

            m_Container.DOKill();
            m_Container.DOLocalMove(m_ContainerStartingPlace.localPosition, 0.25f).SetEase(Ease.InBack);
            StartCoroutine(CO_Back(m_Delay));
        }

        private IEnumerator CO_Back(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.Menu();
        }

        /// <summary>
        /// Shows the localized "paste" floating text and puts ClipboardHelper.clipBoard into the
        /// seed field. The pasted text is only checked when NewRun runs.
        /// </summary>
        public void CopyClipboard()
        {
            m_TextSpawner.Spawn((string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["utils"]["paste"]);
            AudioManager.Play(AudioEvents.UI_ButtonCollection, false, Random.Range(0.9f, 1.1f));
            m_InputField.text = ClipboardHelper.clipBoard;
        }

        /// <summary>
        /// Shared confirmation sound for NewRun and Continue. NewRun only plays it when it
        /// proceeds, not on a rejected seed.
        /// </summary>
        private void SelectionSound()
        {
            AudioManager.Play(AudioEvents.BigButton, false, Random.Range(0.9f, 1.1f));
        }
    }
}
