/*
 * Counts the player's captures from SelectionManager.OnCapture and fires the turn steal on every
 * m_CapturesBeforeSteal-th one while the boss lives. Its moods share one pattern: Happy, Think and
 * Sad each set a flag that blocks repeats and restart a single delayed coroutine, which after 1.5
 * seconds clears all three flags and returns to Idle. Appear either snaps the boss into place when
 * a saved run is loaded into a wave, or plays a timed intro that reaches Idle after
 * m_AppearDuration.
 */
using System.Collections;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    // The boss of the last round that the FINAL_BOSS strain adds. Its power: from time to time, when the player captures, it
    // steals the player's next turn (TurnManager.FinalBossSkip), shows it on the capturing piece and raises
    // SelectionManager.OnCaptureFinalBoss with the tile of the capture.
    public class FinalBossBehaviour : BaseBossBehaviour
    {
        #region FIELDS

        [Header("FINAL BOSS")]
        [SerializeField] private SpriteRenderer[] m_Renderers;
        [SerializeField] private SpriteRenderer m_Halo;
        [SerializeField] private Transform m_Head;
        [SerializeField] private ParticleSystem m_Fog;

        [Header("POWER")]
        [SerializeField] private int m_CapturesBeforeSteal = 2;
        [SerializeField] private float m_AppearDuration = 6.0f;

        private int m_CaptureCounter;
        private Coroutine Reset;

        #endregion

        #region METHODS - MONOBEHAVIOUR

        protected override void Start()
        {
            // Recorded in saved data as soon as Start runs, before the base start-up.
            DataManager.Instance.Data.Boss_Final_Seen = true;
            DisableReset();

            base.Start();

            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Power;
        }

        protected override void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Power;
            }

            ResetVignetteValue(false);
            base.OnDestroy();
        }

        #endregion

        #region METHODS - POWER

        private void Power(BasePieceBehaviour piece, BasePieceBehaviour captured, TileBehaviour tile)
        {
            if (m_IsDead)
            {
                return;
            }

            // Example with the default of 2: the first capture only counts, and the second steals
            // the turn and resets the counter, so every second capture steals.
            m_CaptureCounter++;

            if (m_CaptureCounter < m_CapturesBeforeSteal)
            {
                return;
            }

            m_CaptureCounter = 0;

            AudioManager.Play(AudioEvents.Boss_Final_Skip);
            SingletonMonoBehaviour<TurnManager>.Instance.FinalBossSkip = true;
            piece.VisualEffect.FinalBossEffect();
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCaptureFinalBoss?.Invoke(tile);
        }

        #endregion

        #region METHODS - STATES

        protected override void Appear()
        {
            m_State = BossState.APPEAR;
            SetVignetteColor(SingletonMonoBehaviour<Library>.Instance.FinalBossColor);

            // A wave resumed from a loaded run skips the intro: zero-length fades make the boss
            // and halo visible at once, with no sound, name or roar, and the state goes straight
            // to Idle.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.LOAD_RUN
                && SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME)
            {
                foreach (SpriteRenderer renderer in m_Renderers)
                {
                    renderer.DOFade(1.0f, 0.0f);
                }

                m_Halo.DOFade(1.0f, 0.0f);
                ShowVignette(false);
                PlaceCameraToDefaultPositionForBoss();
                EnableReset();
                ChangeStateToIdle();
                return;
            }

            AudioManager.Play(AudioEvents.Boss_Final_Appear);

            // Intro timeline with the defaults: the body fades in from 2 to 3 seconds, the halo
            // from 2 to 4, the head shakes from 3 to 5, the roar effect runs from 3 to 5, and Idle
            // arrives at 6.
            foreach (SpriteRenderer renderer in m_Renderers)
            {
                renderer.DOFade(0.0f, 0.0f);
                renderer.DOFade(1.0f, 1.0f).SetDelay(2.0f);
            }

            m_Halo.DOFade(1.0f, 2.0f).SetDelay(2.0f);
            m_Head.DOShakePosition(2.0f, 0.2f).SetDelay(3.0f);

            ShowName(3.0f);
            ShowVignette(true);
            Invoke(nameof(Roar_PostProcess), 3.0f);
            Invoke(nameof(StopRoar_PostProcess), 5.0f);
            Invoke(nameof(ChangeStateToIdle), m_AppearDuration);
            Invoke(nameof(EnableReset), m_AppearDuration);
        }

        protected override void Idle()
        {
            m_State = BossState.IDLE;
            m_Idle = true;
        }

        protected override void Happy()
        {
            // While the flag is set, further Happy calls do nothing; only CO_Reset clears it.
            if (m_IsHappy)
            {
                return;
            }

            AudioManager.Play(AudioEvents.Boss_Final_Happy, pitch: Random.Range(0.9f, 1.2f));
            OnHappy?.Invoke();
            m_IsHappy = true;

            // Killing the head's tweens first stops a running shake or punch from stacking with
            // the new one.
            m_Head.DOKill();
            m_Head.DOPunchScale(Vector3.one * 0.1f, 0.6f);

            RestartReset();
        }

        protected override void Think()
        {
            if (m_IsThinking)
            {
                return;
            }

            m_IsThinking = true;
            RestartReset();
        }

        protected override void Sad()
        {
            if (m_IsSad)
            {
                return;
            }

            AudioManager.Play(AudioEvents.Boss_Final_Sad, pitch: Random.Range(0.9f, 1.2f));
            OnAngry?.Invoke();
            m_IsSad = true;

            m_Head.DOKill();
            m_Head.DOShakePosition(0.8f, 0.1f);

            RestartReset();
        }

        protected override void Die()
        {
            // m_IsDead also makes Power ignore later captures.
            if (m_IsDead)
            {
                return;
            }

            SingletonMonoBehaviour<BossManager>.Instance.onWinFinal?.Invoke();
            AudioManager.Play(AudioEvents.Boss_Final_Dead);

            m_IsDead = true;
            OnDeath?.Invoke();
            m_Fog.Stop();
            MakeParticleDisappear();

            m_Head.DOKill();
            m_Head.DOShakePosition(2.0f, 0.2f);
            m_Halo.DOFade(0.0f, 1.0f).SetDelay(1.0f);

            foreach (SpriteRenderer renderer in m_Renderers)
            {
                renderer.DOColor(Color.black, 0.6f).SetDelay(1.0f);
                renderer.DOFade(0.0f, 0.6f).SetDelay(2.0f);
            }

            // Destroyed after 4 seconds, once the last fade, which ends at 2.6 seconds, is over.
            Destroy(gameObject, 4.0f);
        }

        private void RestartReset()
        {
            // Only one reset runs at a time, so every mood change restarts the 1.5 second wait:
            // Happy at 0 and then Sad at 1 return to Idle at 2.5, not 1.5.
            if (Reset != null)
            {
                StopCoroutine(Reset);
            }

            Reset = StartCoroutine(CO_Reset(1.5f));
        }

        private IEnumerator CO_Reset(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_IsHappy = false;
            m_IsSad = false;
            m_IsThinking = false;

            Idle();
        }

        #endregion
    }
}
