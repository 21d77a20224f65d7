/*
 * Animates and voices a boss character: a timed entrance built from DOTween tweens and delayed
 * Invoke calls, then idle, happy, sad and death animations chosen by ComputeAnimation. Start marks
 * the boss as seen, subscribes to the capture and game-state events, and starts CO_Appear.
 * CO_Appear either snaps straight to the end pose of the entrance when a loaded run resumes, or
 * waits and plays Appear. The state flags shared with the base class make Happy, Sad and Die
 * return early when repeated. Happy and Sad schedule Idle two seconds later to clear them, and Die
 * cancels that pending call.
 */
using System;
using Sytavio.Audio;
using System.Collections;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GeishaBossBehaviour : BaseBossBehaviour
    {
        #region BODY REFERENCES

        [SerializeField] [Header("BODY REFERENCES")]
        private ParticleSystem m_PS_Roar;

        [SerializeField] private Transform m_VisualParent;
        /// <summary>
        /// Faded in five seconds into Appear and faded out in Die.
        /// </summary>
        [SerializeField] private SpriteRenderer[] m_Halo;
        [SerializeField] private Transform m_Head;
        [SerializeField] private Transform m_Body;
        [SerializeField] private ParticleSystem m_BodyParticles;
        [SerializeField] private ParticleSystem m_Fog;
        [SerializeField] private Transform m_Jaw;
        [SerializeField] private Transform m_Teeth_Top;
        [SerializeField] private Transform m_Teeth_Down;
        /// <summary>
        /// Its sortingOrder is raised to 2 once the entrance teeth settle and set to -4 on death.
        /// </summary>
        [SerializeField] private SpriteRenderer m_Teeth_Down_Renderer;
        [SerializeField] private SpriteRenderer m_MonsterEyes;
        /// <summary>
        /// Replaced in Die by every PuppetStringBehaviour found in the scene, so the serialized
        /// contents matter only before death.
        /// </summary>
        [SerializeField] private PuppetStringBehaviour[] m_Strings;

        #endregion

        #region BODY EMOTIONS

        [SerializeField] [Header("BODY EMOTIONS")]
        private SpriteRenderer m_AngerEffect_1;

        [SerializeField] private SpriteRenderer m_AngerEffect_2;

        #endregion

        #region PLACEMENT REFERENCES

        [SerializeField] [Header("PLACEMENT REFERENCES")]
        private Transform m_HeadPlaceToReach;

        [SerializeField] private Transform m_JawOpenPosition;
        [SerializeField] private Transform m_JawDefaultPosition;
        [SerializeField] private Transform m_TeethTopPlaceToReach;
        [SerializeField] private Transform m_TeethDownPlaceToReach;
        [SerializeField] private Transform m_Fire_Transform;
        [SerializeField] private Transform m_FirePlaceToShow;

        #endregion


        #region SETTINGS ANIMATIONS

        [SerializeField] [Header("SETTINGS ANIMATIONS")]
        private AnimationCurve m_SpeedCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        /// <summary>
        /// Maximum distance, in world units, of a head wander target from m_HeadPlaceToReach.
        /// </summary>
        [SerializeField] private float m_Radius = 2.0f;

        #endregion

        /// <summary>
        /// Head wander state used by MoveHead and SetNewTargetPosition; m_JourneyTime is 0 until
        /// the first target is picked.
        /// </summary>
        private Vector2 m_TargetPosition;
        private Vector2 m_CurrentVelocity;
        private float m_JourneyTime;
        private float m_JourneyProgress;
        /// <summary>
        /// Jaw bob state: the previous ping-pong value and the direction last reported by sound, so
        /// a sound plays only when the direction flips.
        /// </summary>
        private float m_LastPingPongValue;
        private bool m_MovingUp;
        private float m_TargetRotation;
        private float m_CurrentRotationVelocity;
        public Action OnSad;
        public Action OnDie;

        protected override void Start()
        {
            DataManager.Instance.Data.Boss_Geisha_Seen = true;
            DisableReset();
            InitializePostProcess();
            EnemyManager.Instance.OnCapture += ChangeStateToHappy;
            SelectionManager.Instance.OnCapture += ChangeStateToSad;
            GameManager.Instance.onStateChanged += Behave;

            // The negation of the resume test in CO_Appear, so the appearance sound plays only
            // when the full entrance sequence runs.
            if (GameManager.Instance.PreviousState != State.LOAD_RUN ||
                GameManager.Instance.CurrentState != State.INGAME)
            {
                AudioManager.Play(AudioEvents.BossGeisha_Appear, delay: 2f);
            }

            StartCoroutine(CO_Appear(3.0f));
        }

        /// <summary>
        /// The Instance checks skip unsubscribing from managers already destroyed during scene
        /// teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= ChangeStateToHappy;
            }

            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= ChangeStateToSad;
            }

            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Once dead, no state can start again; APPEAR does nothing here because Appear drives its
        /// own timeline; unknown values throw.
        /// </summary>
        protected override void ComputeAnimation(BossState state)
        {
            if (m_IsDead)
            {
                return;
            }

            switch (state)
            {
                case BossState.IDLE:
                    Idle();
                    m_Idle = true;
                    break;
                case BossState.HAPPY:
                    Happy();
                    m_IsHappy = true;
                    break;
                case BossState.THINK:
                    Think();
                    m_IsThinking = true;
                    break;
                case BossState.SAD:
                    Sad();
                    m_IsSad = true;
                    break;
                case BossState.DIE:
                    Die();
                    m_IsDead = true;
                    break;
                case BossState.APPEAR:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// When PreviousState is LOAD_RUN and CurrentState is INGAME, the pose Appear reaches after
        /// about 14 seconds is applied at once. This covers the jaw at open +0.2, the visual parent
        /// 0.5 lower and the fire at its show place. Idle and reset are then enabled without delay.
        /// </summary>
        private IEnumerator CO_Appear(float delay)
        {
            if (GameManager.Instance.PreviousState == State.LOAD_RUN & GameManager.Instance.CurrentState == State.INGAME)
            {
                yield return null;
                m_Head.localRotation = Quaternion.identity;
                m_Jaw.localRotation = Quaternion.identity;
                ShowMonsterEyes();
                m_Teeth_Top.localPosition = m_TeethTopPlaceToReach.localPosition;
                m_Teeth_Down.localPosition = m_TeethDownPlaceToReach.localPosition;
                m_Jaw.localPosition = m_JawOpenPosition.localPosition + Vector3.up * 0.2f;
                ChangeTeethOrderInLayer();
                m_VisualParent.localPosition = new Vector3(m_VisualParent.localPosition.x,
                    m_VisualParent.localPosition.y - 0.5f, m_VisualParent.localPosition.z);
                m_Fire_Transform.localPosition = m_FirePlaceToShow.localPosition;
                ChangeStateToIdle();
                EnableReset();
                yield break;
            }

            yield return new WaitForSeconds(delay);
            Appear();
        }

        /// <summary>
        /// Timeline from the call: 0–1 s the head and body slide in, with the body 2.5 units below
        /// the head target, and the head tilts 10° to -3° to 0°. At 4 s the jaw opens, the eyes
        /// fade in and the teeth move, after which the lower teeth are drawn higher. At 5 s come
        /// the roar, shake, body fade, halos and name. The roar post-process runs from 5 to 7 s,
        /// the jaw dips at 7 s and rises at 8 s, the visual parent drops at 9 s, idle starts at 10
        /// s and the fire moves in from 12 s.
        /// </summary>
        protected override void Appear()
        {
            m_State = BossState.APPEAR;
            m_Head.rotation = Quaternion.Euler(0, 0, 10);
            m_Head.DOLocalMove(m_HeadPlaceToReach.localPosition, 1f).SetEase(Ease.InOutQuart);
            m_Body.DOLocalMove(m_HeadPlaceToReach.localPosition - 2.5f * Vector3.up, 1f).SetEase(Ease.InOutQuart);
            m_Head.DORotate(new Vector3(0, 0, -3), 0.5f).SetDelay(0.7f);
            m_Head.DORotate(new Vector3(0, 0, 0), 0.2f).SetDelay(1.2f);

            m_Jaw.localRotation = Quaternion.Euler(0, 0, -10);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition, 0.3f).SetEase(Ease.InOutQuart).SetDelay(4f);
            Invoke(nameof(ShowMonsterEyes), 4f);
            m_Jaw.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetDelay(4.3f);
            m_Teeth_Top.DOLocalMove(m_TeethTopPlaceToReach.localPosition, 0.1f).SetDelay(4f);
            m_Teeth_Down.DOLocalMove(m_TeethDownPlaceToReach.localPosition, 0.1f).SetDelay(4f)
                .OnComplete(ChangeTeethOrderInLayer);

            m_Head.DOShakePosition(2f, .3f).SetDelay(5f);
            Invoke(nameof(Roar), 5f);
            m_Body.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).SetDelay(5f);
            m_BodyParticles.Play();
            Invoke(nameof(Roar_PostProcess), 5.0f);
            Invoke(nameof(StopRoar_PostProcess), 7.0f);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition + Vector3.down * 0.2f, 0.3f)
                .SetEase(Ease.InOutQuart).SetDelay(7);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition + Vector3.up * 0.2f, 0.2f)
                .SetEase(Ease.InOutQuart).SetDelay(8);
            // The target Y is read when Appear runs, so the drop is 0.5 below wherever the parent
            // sits then.
            m_VisualParent.DOLocalMoveY(m_VisualParent.localPosition.y - 0.5f, 1f).SetDelay(9);
            ShowName(5f);
            Invoke(nameof(ChangeStateToIdle), 10f);
            Invoke(nameof(EnableReset), 10f);
            // Removes any tween already on the fire so it cannot fight the delayed move.
            m_Fire_Transform.DOKill();
            m_Fire_Transform.DOLocalMove(m_FirePlaceToShow.localPosition, 2f).SetDelay(12);

            foreach (var halo in m_Halo)
            {
                halo.DOFade(1, 0.65f).SetDelay(5f);
            }
        }

        private void ShowMonsterEyes()
        {
            m_MonsterEyes.DOFade(1, 0.4f);
        }

        private void Roar()
        {
            m_PS_Roar.Play();
        }

        private void ChangeTeethOrderInLayer()
        {
            m_Teeth_Down_Renderer.sortingOrder = 2;
        }

        /// <summary>
        /// Each call advances the head wander, jaw bob and head sway by one step, since they depend
        /// on Time.deltaTime and Time.time. It also clears the happy, sad and dead flags, which
        /// lets a later Happy or Sad play again.
        /// </summary>
        protected override void Idle()
        {
            m_State = BossState.IDLE;
            MoveHead();
            MoveJaw();
            RotateHead();
            m_Idle = true;
            m_IsDead = false;
            m_IsSad = false;
            m_IsHappy = false;
        }

        /// <summary>
        /// Reset clears all flags before happy is set. The jaw tweens all start now with staggered
        /// delays (0, 0.2 … 1.0 s), giving three open-close chatters between open+0.2 and open.
        /// DOKill first drops any leftover jaw tween.
        /// </summary>
        protected override void Happy()
        {
            if (m_IsHappy)
            {
                return;
            }

            AudioManager.Play(AudioEvents.BossGeisha_Happy, pitch: UnityEngine.Random.Range(0.9f, 1.2f));
            Reset();
            m_IsHappy = true;
            m_State = BossState.HAPPY;
            OnHappy?.Invoke();
            m_Jaw.DOKill();
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition + Vector3.up * 0.2f, 0.2f).SetEase(Ease.InOutQuart);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition, 0.1f).SetEase(Ease.InOutQuart).SetDelay(0.2f);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition + Vector3.up * 0.2f, 0.2f).SetEase(Ease.InOutQuart)
                .SetDelay(0.4f);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition, 0.2f).SetEase(Ease.InOutQuart).SetDelay(0.6f);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition + Vector3.up * 0.2f, 0.2f).SetEase(Ease.InOutQuart)
                .SetDelay(0.8f);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition, 0.2f).SetEase(Ease.InOutQuart).SetDelay(1.0f);

            // Returns to idle after the two-second emotion, unless Die cancels it first.
            Invoke(nameof(Idle), 2f);
        }

        protected override void Think()
        {
        }

        /// <summary>
        /// Clears the other flags directly instead of calling Reset, then plays the anger effect
        /// and holds the jaw at open+0.2 until Idle runs two seconds later.
        /// </summary>
        protected override void Sad()
        {
            if (m_IsSad)
            {
                return;
            }

            m_State = BossState.SAD;
            m_IsHappy = false;
            m_Idle = false;
            m_IsThinking = false;
            m_IsDead = false;
            m_IsSad = true;
            ShowAnger();
            OnSad?.Invoke();
            m_Jaw.DOKill();
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition + Vector3.up * 0.2f, 0.2f).SetEase(Ease.InOutQuart);

            Invoke(nameof(Idle), 2f);
        }

        /// <summary>
        /// Kills head and jaw tweens so the two-second shake starts from the current pose. Each
        /// anger sprite is reset to a 1.2 scale and a start angle, then tweens to scale 1 and to 0°
        /// or -90° while fading in over 0.3 s. Both sprites fade out after a 1.2 s delay, so they
        /// stay visible for about 1.5 s.
        /// </summary>
        private void ShowAnger()
        {
            AudioManager.Play(AudioEvents.BossGeisha_Angry, pitch: UnityEngine.Random.Range(0.9f, 1.2f));
            m_Head.DOKill();
            m_Jaw.DOKill();
            m_Head.DOShakePosition(2f, 0.1f);
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition, 0.2f);
            {
                #region ANIMATION EMOTION EFFECT

                // Killing tweens on both the renderer and its transform lets a repeated anger
                // restart from the fresh pose instead of blending with a half-finished one.
                m_AngerEffect_1.DOKill();
                m_AngerEffect_1.transform.rotation = Quaternion.Euler(0, 0, 30);
                m_AngerEffect_1.transform.DOKill();
                m_AngerEffect_1.transform.localScale = Vector3.one * 1.2f;
                m_AngerEffect_1.transform.DOScale(Vector3.one, .3f);
                m_AngerEffect_1.transform.DORotate(Vector3.zero, 0.3f);
                m_AngerEffect_1.DOFade(1, .3f);

                m_AngerEffect_2.DOKill();
                m_AngerEffect_2.transform.rotation = Quaternion.Euler(0, 0, -120);
                m_AngerEffect_2.transform.DOKill();
                m_AngerEffect_2.transform.localScale = Vector3.one * 1.2f;
                m_AngerEffect_2.transform.DOScale(Vector3.one, .3f);
                m_AngerEffect_2.transform.DORotate(Vector3.forward * -90f, 0.3f);
                m_AngerEffect_2.DOFade(1, .3f);

                m_AngerEffect_1.DOFade(0, .3f).SetDelay(1.2f);
                m_AngerEffect_2.DOFade(0, .3f).SetDelay(1.2f);

                #endregion
            }
        }

        /// <summary>
        /// Clears all five state flags without changing m_State.
        /// </summary>
        private void Reset()
        {
            m_IsHappy = false;
            m_Idle = false;
            m_IsSad = false;
            m_IsThinking = false;
            m_IsDead = false;
        }

        /// <summary>
        /// Guarded so the death sequence, sound and onWinGeisha fire once. CancelInvoke stops a
        /// pending Idle from Happy or Sad from reviving the boss mid-death.
        /// </summary>
        protected override void Die()
        {
            if (m_IsDead)
            {
                return;
            }

            AudioManager.Play(AudioEvents.BossGeisha_Death);

            BossManager.Instance.onWinGeisha?.Invoke();
            CancelInvoke(nameof(Idle));
            m_Fog.Stop();
            m_State = BossState.DIE;
            m_IsDead = true;
            m_IsHappy = false;
            m_Idle = false;
            m_IsSad = false;
            m_IsThinking = false;

            foreach (var halo in m_Halo)
            {
                halo.DOFade(0, 0.65f);
            }

            MakeParticleDisappear();
            OnDie?.Invoke();
            // Every puppet string in the scene stops following, including ones not assigned in the
            // inspector.
            m_Strings = FindObjectsOfType<PuppetStringBehaviour>();
            foreach (var String in m_Strings)
            {
                String.StopFollow();
            }

            m_Head.DOShakePosition(3f, 0.1f);
            m_Head.GetComponent<SpriteRenderer>().DOFade(0, 2f).SetDelay(1);
            m_Body.GetComponent<SpriteRenderer>().DOFade(0, 2f).SetDelay(1);
            m_Teeth_Down_Renderer.DOFade(0, 2f).SetDelay(1);
            m_Teeth_Top.GetComponent<SpriteRenderer>().DOFade(0, 2f).SetDelay(1);
            // The jaw and lower teeth move behind other sprites as the jaw falls away.
            m_Jaw.GetComponent<SpriteRenderer>().sortingOrder = -5;
            m_Teeth_Down_Renderer.GetComponent<SpriteRenderer>().sortingOrder = -4;
            m_Fire_Transform.DOLocalMove(m_FirePlaceToShow.localPosition - 5f * Vector3.up, 1f);
            m_Jaw.DOKill();
            // The jaw drops 9 units over 3 s while turning 123°; the fades finish at 3 s (1 s
            // delay plus 2 s), matching the 3-second Destroy delay.
            m_Jaw.DOLocalMove(m_JawOpenPosition.localPosition + Vector3.down * 9f, 3f);
            m_Jaw.DOLocalRotate(Vector3.forward * 123f, 2f);

            Destroy(gameObject, 3.0f);
        }

        /// <summary>
        /// Progress grows by deltaTime / journeyTime; for example, a 4 s journey at 60 fps adds
        /// about 0.0042 per frame. The Lerp factor is curve(progress) × deltaTime, so each frame
        /// covers a small fraction of the remaining distance: at progress 0.5 with the default
        /// curve that is about 0.5 × 0.0167 ≈ 0.008. On the first call m_JourneyTime is 0, so
        /// progress clamps to 1 and a target is picked at once.
        /// </summary>
        private void MoveHead()
        {
            m_JourneyProgress += Time.deltaTime / m_JourneyTime;
            m_JourneyProgress = Mathf.Clamp01(m_JourneyProgress);
            float currentSpeed = m_SpeedCurve.Evaluate(m_JourneyProgress);
            Vector2 currentPosition = m_Head.position;
            Vector2 newPosition = Vector2.Lerp(currentPosition, m_TargetPosition, currentSpeed * Time.deltaTime);
            m_Head.position = newPosition;
            float distance = Vector2.Distance(currentPosition, m_TargetPosition);
            // A new target is chosen when the head gets within 0.1 units or the journey time runs
            // out, whichever comes first.
            if (distance < 0.1f || m_JourneyProgress >= 1f)
            {
                SetNewTargetPosition();
            }
        }
        
        private void SetNewTargetPosition()
        {
            // The target is a random point within m_Radius of the anchor's world position, and it
            // takes 3 to 5 seconds to reach.
            Vector2 randomCircle = UnityEngine.Random.insideUnitCircle * m_Radius;
            m_TargetPosition = (Vector2)m_HeadPlaceToReach.position + randomCircle;
            m_JourneyTime = UnityEngine.Random.Range(3f, 5f);
            m_JourneyProgress = 0f;
        }
        
        /// <summary>
        /// Time.time / 10 rises 0.1 per second, so the ping-pong goes 0 to 0.2 in 2 s and back in 2
        /// s. The jaw sits 0.5 to 0.7 below its default position. m_MovingUp is true while the
        /// value rises, which lowers the jaw. The sound plays only on the frame the sign of the
        /// change flips.
        /// </summary>
        private void MoveJaw()
        {
            float pingPongValue = Mathf.PingPong(Time.time / 10, 0.2f);
            float deltaPingPongValue = pingPongValue - m_LastPingPongValue;
            if (deltaPingPongValue > 0 && !m_MovingUp)
            {
                m_MovingUp = true;
                PlayJawDirectionChangeSound(m_MovingUp);
            }
            else if (deltaPingPongValue < 0 && m_MovingUp)
            {
                m_MovingUp = false;
                PlayJawDirectionChangeSound(m_MovingUp);
            }

            m_LastPingPongValue = pingPongValue;

            m_Jaw.localPosition = m_JawDefaultPosition.localPosition + Vector3.up * (-pingPongValue - 0.5f);
        }

        private void PlayJawDirectionChangeSound(bool movingUp)
        {
            AudioManager.Play(movingUp ? AudioEvents.BossGeisha_Jaw_Up : AudioEvents.BossGeisha_Jaw_Down);
        }

        /// <summary>
        /// Sways the head between -5° and +5°; Time.time × 2 covers the 10-degree range in 5 s each
        /// way.
        /// </summary>
        private void RotateHead()
        {
            m_Head.localRotation =
                Quaternion.Euler(Vector3.forward * (Mathf.PingPong(Time.time * 2f, 10f) - 5));
        }
    }
}
