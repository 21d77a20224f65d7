/*
 * Slides a run-info button with a localized label in and out, and opens the run-info state when
 * clicked. It reacts to the same tile, gachapon, wheel, pat and chaos-mode events as the pause
 * button, plus language changes, which refresh its label. OnEnable places it at the start
 * position, slides it in after 0.1 s and refreshes the text, unless returning from run info or
 * HideOnLose is set. m_CanClick becomes true only when a slide-in finishes and is cleared by Hide.
 * Clicks are also ignored in the WIN and RESULT states.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class RunInfoButton : MonoBehaviour
    {
        [SerializeField] private Transform m_StartingPosition = null;
        [SerializeField] private Transform m_EndPosition = null;
        [SerializeField] private Transform m_ButtonTransform = null;
        [SerializeField] private TMP_Text m_Info = null;
        [SerializeField] private ShadowButton m_ShadowButton = null;
        [SerializeField] private Image m_ButtonImage = null;

        /// <summary>
        /// Its starting value can come from the inspector. At runtime it becomes true at the end of
        /// a slide-in and false in Hide.
        /// </summary>
        [SerializeField] private bool m_CanClick = false;
        /// <summary>
        /// When true, any state change or enable deactivates the button. OnEnable resets it after
        /// LOAD_RUN or during BOARD_PLACEMENT.
        /// </summary>
        public bool HideOnLose = false;

        private void Start()
        {
            SingletonMonoBehaviour<TileManager>.Instance.OnPlaceTile += Hide;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnPickGachaponGambit += Hide;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnPickWheelPiece += Hide;
            SingletonMonoBehaviour<TurnManager>.Instance.OnPat += Pat;
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Traduction;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;

            SingletonMonoBehaviour<ChaosModeManager>.Instance.OnStartChaosMode += Hide;
            SingletonMonoBehaviour<ChaosModeManager>.Instance.OnEndChaosMode += Show;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPat -= Pat;
            }
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Traduction;
            }
            if (SingletonMonoBehaviour<TileManager>.Instance)
            {
                SingletonMonoBehaviour<TileManager>.Instance.OnPlaceTile -= Hide;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            if (SingletonMonoBehaviour<ChessDataManager>.Instance)
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnPickGachaponGambit -= Hide;
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnPickWheelPiece -= Hide;
            }
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance)
            {
                SingletonMonoBehaviour<ChaosModeManager>.Instance.OnStartChaosMode -= Hide;
                SingletonMonoBehaviour<ChaosModeManager>.Instance.OnEndChaosMode -= Show;
            }
        }

        private void Behave(State state)
        {
            // HideOnLose takes precedence over every state, including SHOP.
            if (HideOnLose)
            {
                gameObject.SetActive(false);
            }
            else if (state == State.SHOP)
            {
                // Only a return to the shop from one of these three phases brings the button back.
                if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.TILE_PLACEMENT ||
                    SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.GACHAPON ||
                    SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.WHEEL_GAME)
                {
                    Show();
                }
            }
        }

        private void Show()
        {
            StartCoroutine(CO_ShowButton(0f));
        }

        /// <summary>
        /// Adapter that lets the parameterless Hide subscribe to OnPlaceTile. The tile type is
        /// ignored.
        /// </summary>
        private void Hide(TileType a)
        {
            Hide();
        }

        private void Pat()
        {
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Coming back from the run-info screen leaves the button untouched instead of
            // replaying the slide-in.
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.LOAD_RUN || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.BOARD_PLACEMENT)
            {
                HideOnLose = false;
            }
            if (HideOnLose)
            {
                gameObject.SetActive(false);
            }
            else
            {
                // Clicks stay blocked until the slide-in completes.
                m_ButtonImage.raycastTarget = false;
                m_ButtonTransform.DOKill();
                m_ButtonTransform.localPosition = m_StartingPosition.localPosition;
                float delay = 0.1f;
                StartCoroutine(CO_ShowButton(delay));
                // Refreshes the label on each enable, which picks up any language change made
                // while the object was inactive.
                Traduction();
            }
        }

        private void Traduction()
        {
            // Language changes arriving while the object is inactive are skipped. OnEnable applies
            // them later.
            if (!this.gameObject.activeSelf)
                return;
            // The label comes from the "info" entry under "run-info" in the translation table.
            m_Info.text = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["run-info"]["info"];
        }

        private IEnumerator CO_ShowButton(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Replaces any move still running, such as a slide-out started by Hide.
            m_ButtonTransform.DOKill();
            m_ButtonTransform.DOLocalMove(m_EndPosition.localPosition, 0.5f).OnComplete(InitializeShadowButton);
        }

        public void Hide()
        {
            // Clicking is disabled at once, before the 0.25 s slide-out finishes.
            m_CanClick = false;
            m_ButtonTransform.DOKill();
            m_ButtonTransform.DOLocalMove(m_StartingPosition.localPosition, 0.25f);
        }

        private void InitializeShadowButton()
        {
            // Accepts clicks again and records the resting position for the pressed effect.
            m_ButtonImage.raycastTarget = true;
            m_ShadowButton.RegisterDefaultPosition();
            m_CanClick = true;
        }

        public void ClockOnRunInfo()
        {
            if (!m_CanClick)
            {
                return;
            }
            // The button stays visible in WIN and RESULT, but clicks there do nothing.
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.WIN ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.RESULT)
            {
                return;
            }
            global::Sytavio.Module.Audio.AudioManager.Play(AudioEvents.BigButton);
            SingletonMonoBehaviour<GameManager>.Instance.RunInfo();
        }
    }
}
