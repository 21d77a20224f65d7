/*
 * Drives a hold-to-restart control that is only live during play states, and only once the
 * tutorial and second-shop flags are both set. Holding R on keyboard, or pushing a gamepad axis
 * past 0.8, fills m_Counter over time and slides the panel into view. Once the counter reaches
 * m_TimeToHoldBeforeRestart, a timed chain runs: a transition, then a board clear, a new seed and
 * a return to piece selection. Letting go drains the counter at double speed and slides the panel
 * back. m_Counter and m_PreviousCounter are shared between Update and Behave, which resets them on
 * menu or end-of-run states.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class CanvasRetry : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_TXT_QuickRestart;
        
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_PlaceToReach;
        [SerializeField] private Transform m_DefaultPlace;
        [SerializeField] private Transform m_Thumb;
        [SerializeField] private Image m_FilledAmount;

        /// <summary>
        /// Seconds of holding needed to trigger the restart, and also the denominator of the
        /// progress fill.
        /// </summary>
        [SerializeField]
        private float m_TimeToHoldBeforeRestart = 2f;
        
        /// <summary>
        /// Seconds currently held, kept between 0 and roughly m_TimeToHoldBeforeRestart; Update
        /// compares it with m_PreviousCounter to detect the first frame of a hold and the frame the
        /// drain ends.
        /// </summary>
        [SerializeField] private float m_Counter;
        [SerializeField] private float m_PreviousCounter;

        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Translate;
        }

        private void OnEnable()
        {
            // Runs on every enable as well as on language change, so the label is refreshed each
            // time the panel is shown.
            Translate();
        }

        private void Translate()
        {
            StartCoroutine(CO_Translate());
        }

        private IEnumerator CO_Translate()
        {
            // The label is written 0.1 s after the call rather than immediately.
            yield return new WaitForSeconds(0.1f);
            m_TXT_QuickRestart.text = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["UI"]["quick-restart"];
        }

        private void OnDestroy()
        {
            // Each singleton is checked before unsubscribing, so teardown skips managers that no
            // longer exist.
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Translate;
            }
        }

        private void Behave(State state)
        {
            switch (state)
            {
                case State.MENU:
                case State.WIN:
                case State.LOSE:
                case State.RESULT:
                    // Killing the tween first stops a running slide from moving the panel away
                    // from the default spot it is snapped to next.
                    m_Container.DOKill();
                    m_Container.localPosition = m_DefaultPlace.localPosition;
                    m_Counter = 0;
                    m_PreviousCounter = 0;
                    if (m_Thumb.transform.localScale != Vector3.zero)
                    {
                        m_Thumb.DOKill();
                        m_Thumb.localScale = Vector3.zero;
                    }
                    break;
            }
        }

        private void Update()
        {
            if (!DataManager.Instance.Data.TutorialDone_Playtest) return;
            if (!DataManager.Instance.Data.SecondShopDone) return;

            // In any of these states the hold is cancelled. The early return also skips the
            // m_PreviousCounter update at the end.
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.WIN ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.LOSE ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.RESULT ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.MENU ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.PAUSE ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.STRAIN ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.CREDITS ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.LOAD_RUN ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.RUN_INFO ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.SETTINGS ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.START_RUN ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.COLLECTION ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.DIFFICULTY ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.PIECE_SELECTION)
            {
                if (m_Counter != 0)
                {
                    m_FilledAmount.fillAmount = 0;
                    m_Counter = 0;
                    m_Thumb.DOKill();
                    m_Thumb.transform.localScale = Vector3.zero;
                }

                return;
            }
            
            // Computed before this frame's input, so the fill lags one frame. With a 2 s hold
            // time, 1 s held gives 0.5.
            m_FilledAmount.fillAmount = m_Counter / m_TimeToHoldBeforeRestart;
            bool isChangingSelection;
            if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
            {
                isChangingSelection = ReInput.players.GetPlayer(0).GetAxis(26) > 0.8f;
 
            }
            else
            {
                isChangingSelection = Input.GetKey(KeyCode.R);
            }
            
            // While chaos mode is active, holding is treated like releasing, so the counter drains
            // instead of growing.
            if (isChangingSelection && !SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                m_Counter += Time.deltaTime;
                // The zero-scale thumb acts as a once-only guard: after the thumb starts growing,
                // later frames of holding do not start the restart chain again.
                if (m_Counter >= m_TimeToHoldBeforeRestart && m_Thumb.transform.localScale == Vector3.zero)
                {
                    m_Thumb.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
                    AudioManager.Play(AudioEvents.Pop);
                    m_Container.transform.DOKill();
                    m_Container.DOLocalMove(m_DefaultPlace.localPosition, 0.5f).SetEase(Ease.InBack).SetDelay(0.3f);
                    SingletonMonoBehaviour<TransitionManager>.Instance.Transition();
                    // Staggered so the board is cleared at 0.3 s, the seed is set at 0.4 s and
                    // piece selection is entered at 0.7 s. The panel slide-out starts at 0.3 s and
                    // ends at 0.8 s.
                    Invoke(nameof(ClearBoard), 0.3f);
                    Invoke(nameof(SetRandomSeed), 0.4f);
                    Invoke(nameof(CloseAndBackToStart), 0.7f);
                    SingletonMonoBehaviour<InterfaceManager>.Instance.OnQuickRestart?.Invoke();
                    Debug.Log("Restart");
                }
                
                // True only on the first frame of a hold after the counter was idle at zero, so
                // the swoosh and slide-in play once per hold.
                if (m_PreviousCounter == 0 && m_Counter != m_PreviousCounter)
                {
                    AudioManager.Play(AudioEvents.Swoosh);
                    m_Container.transform.DOKill();
                    m_Container.DOLocalMove(m_PlaceToReach.localPosition, 0.5f).SetEase(Ease.OutBack);
                }
            }
            else
            {
                if (m_Counter > 0)
                {
                    // Drains twice as fast as it fills: with a 2 s hold time, a full counter
                    // empties in 1 s.
                    m_Counter -= (Time.deltaTime * 2f);
                    if (m_Thumb.transform.localScale != Vector3.zero)
                    {
                        m_Thumb.transform.DOKill();
                        m_Thumb.localScale = Vector3.zero;
                    }
                    if (m_Counter < 0)
                    {
                        // Clamps to zero and returns before m_PreviousCounter is updated. The next
                        // frame then sees counter 0 with a non-zero previous value and takes the
                        // slide-back branch.
                        m_Counter = 0;
                        return;
                    }
                }
                else if (m_Counter == 0 && m_PreviousCounter != 0)
                {
                    // Runs on the frame after the drain reaches zero and slides the panel back to
                    // its default place.
                    m_Container.transform.DOKill();
                    m_Container.DOLocalMove(m_DefaultPlace.localPosition, 0.5f).SetEase(Ease.InBack);
                    AudioManager.Play(AudioEvents.Swoosh);
                    m_Counter = 0;
                    m_PreviousCounter = 0;
                    if (m_Thumb.transform.localScale != Vector3.zero)
                    {
                        m_Thumb.transform.DOKill();
                        m_Thumb.localScale = Vector3.zero;
                    }
                }
            }

            // Stores this frame's value so the first-frame and end-of-drain checks can compare
            // against it next frame.
            m_PreviousCounter = m_Counter;
        }

        private void ClearBoard()
        {
            SingletonMonoBehaviour<BoardManager>.Instance.ClearBoard();
        }
        
        private void CloseAndBackToStart()
        {
            SingletonMonoBehaviour<GameManager>.Instance.PieceSelection();
        }

        private void SetRandomSeed()
        {
            SingletonMonoBehaviour<GameManager>.Instance.SetRandomSeed();
        }
    }
}
