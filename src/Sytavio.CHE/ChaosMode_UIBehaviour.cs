/*
 * Runs the chaos-mode countdown panel. When ChaosModeManager raises its start event, the panel
 * loads localized text, empties its fill bar, plays a particle effect and animates in. When it
 * raises its end event, the panel fades out. Appear starts a coroutine that marks chaos mode
 * active and, 2 seconds later, sets m_Start so that Update advances the timer. When the timer
 * reaches m_Duration, Update clears m_Start and closes the current Twitch poll. After a further
 * 0.3 seconds it clears ChaosModeActive and asks the manager to select the piece to move first.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class ChaosMode_UIBehaviour : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_Title = null;
        [SerializeField] private TMP_Text m_Explanation = null;
        [SerializeField] private Image m_FilledAmountImage = null;
        [SerializeField] private Transform m_FillAmountContainer = null;
        [SerializeField] private CanvasGroup m_Group = null;
        [SerializeField] private ParticleSystem m_PS_Chaos = null;

        /// <summary>
        /// Length of the countdown in seconds. With 30, the bar is half full after 15 seconds of
        /// counting.
        /// </summary>
        [SerializeField] private float m_Duration = 30f;

        /// <summary>
        /// Gates Update. Only CO_StartLoading sets it, after its delay, and Update clears it on
        /// completion, so the poll is closed once per countdown.
        /// </summary>
        private bool m_Start = false;
        private float m_Counter = 0f;

        // Start is called before the first frame update
        void Start()
        {
            // Subscribing in Start requires the ChaosModeManager singleton to exist by then.
            SingletonMonoBehaviour<ChaosModeManager>.Instance.OnStartChaosMode += Initialize;
            SingletonMonoBehaviour<ChaosModeManager>.Instance.OnEndChaosMode += Hide;
        }

        private void OnDestroy()
        {
            // The manager may already be destroyed during teardown, so the instance is checked
            // before unsubscribing.
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance)
            {
                SingletonMonoBehaviour<ChaosModeManager>.Instance.OnStartChaosMode -= Initialize;
                SingletonMonoBehaviour<ChaosModeManager>.Instance.OnEndChaosMode -= Hide;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!m_Start)
                return;
            // Time.deltaTime is scaled time, so the countdown stops advancing while the time scale
            // is 0.
            m_Counter += Time.deltaTime;
            m_FilledAmountImage.fillAmount = m_Counter / m_Duration;
            // Example with m_Duration 30: after about 30 seconds the ratio reaches 1. Clearing
            // m_Start first keeps this branch from running on later frames.
            if(m_Counter / m_Duration >= 1f)
            {
                m_Start = false;
                SingletonMonoBehaviour<TwitchManager>.Instance.CloseCurrentPoll();
                StartCoroutine(CO_SelectCurrentChaosPiece(0.3f));
            }

        }

        private void Initialize()
        {
            // Text is filled in before the panel starts to appear, so it never shows stale
            // content.
            Translation();
            m_FilledAmountImage.fillAmount = 0f;
            Appear();
            m_PS_Chaos.Play();
        }

        private IEnumerator CO_SelectCurrentChaosPiece(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Clears the flag that CO_StartLoading set, then hands control back to the manager.
            SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive = false;
            SingletonMonoBehaviour<ChaosModeManager>.Instance.SelectPieceToMoveFirst();
        }

        private void Hide()
        {
            m_PS_Chaos.Stop();
            // Kills all running tweens, including Appear's delayed scale-ins, so they cannot pop
            // elements back in during the fade.
            m_Group.DOKill();
            m_Title.transform.DOKill();
            m_Explanation.transform.DOKill();
            m_FillAmountContainer.DOKill();
            m_Group.DOFade(0f, 0.25f);
        }

        private void Appear()
        {
            m_Group.DOKill();
            // The group starts invisible and fades in between 0.5 and 0.75 seconds.
            m_Group.alpha = 0f;
            m_Group.DOFade(1f, 0.25f).SetDelay(0.5f);
            m_Title.transform.DOKill();
            m_Explanation.transform.DOKill();
            m_FillAmountContainer.DOKill();
            // Elements start at zero scale and grow in turn with an overshoot: title from 1 to 1.5
            // s, explanation from 1.5 to 1.75 s, bar container from 2 to 2.25 s.
            m_Title.transform.localScale = Vector3.zero;
            m_Explanation.transform.localScale = Vector3.zero;
            m_FillAmountContainer.localScale = Vector3.zero;
            m_Title.transform.DOScale(Vector3.one, 0.5f).SetDelay(1f).SetEase(Ease.OutBack);
            m_Explanation.transform.DOScale(Vector3.one, 0.25f).SetDelay(1.5f).SetEase(Ease.OutBack);
            m_FillAmountContainer.DOScale(Vector3.one, 0.25f).SetDelay(2f).SetEase(Ease.OutBack);
            // The 2-second delay matches the moment the bar container starts to grow, so counting
            // begins as the bar appears.
            StartCoroutine(CO_StartLoading(2f));
        }

        private IEnumerator CO_StartLoading(float delay)
        {
            // Set before the wait, so the manager sees chaos mode as active during the intro
            // animation.
            SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive = true;
            yield return new WaitForSeconds(delay);
            // Resetting here, not in Initialize, keeps the 2-second intro out of the countdown.
            m_Counter = 0f;
            m_Start = true;
        }

        private void Translation()
        {
            JSONNode jSON = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["twitch"];
            m_Title.text = (string)jSON["title"];
            m_Explanation.text = (string)jSON["explanation"];
        }
    }
}
