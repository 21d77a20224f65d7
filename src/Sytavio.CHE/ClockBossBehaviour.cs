/*
 * Runs the clock boss: Start marks it as seen, subscribes to capture and game-state events, then
 * either appears instantly or plays a timed intro. Update bobs the visual and turns the hour and
 * minute hands each frame until death. The Happy and Sad reactions are each guarded by a flag
 * until CO_Reset clears it. Each sets the hand speed and cog speed, tweens the face, and schedules
 * CO_Reset through the shared Reset handle, so only the latest reaction's timer stays pending. Die
 * stops motion, drops the cogs, turns on physics and destroys the object after six seconds.
 */
using System;
using System.Collections;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ClockBossBehaviour : BaseBossBehaviour
    {
        #region REFERENCES

        [Header("REFERENCES")]

        [SerializeField]
        private UnityEngine.Transform m_ParentVisual;

        [SerializeField]
        private ClockPowerBehaviour m_ClockPowerBehaviour;

        [SerializeField]
        private Transform m_Parent;

        /// <summary>
        /// Co_Fall turns on its simulation 1.5 s after Die and spins it with an impulse torque.
        /// </summary>
        [SerializeField]
        private Rigidbody2D m_Rigidbody;

        [SerializeField]
        private GameObject m_ParticleSystemParent;

        [Header("> Head")]
        [SerializeField]
        private Transform m_HeadParent;

        /// <summary>
        /// Each system is played every time Sad runs.
        /// </summary>
        [SerializeField]
        private ParticleSystem[] m_Steam;

        [SerializeField]
        private SpriteRenderer m_Head, m_HeadHighlight, m_HourArrowHighlightRenderer, m_MinuteArrowHighlightRenderer;

        [SerializeField]
        private Transform m_HourArrow, m_MinuteArrow;

        [SerializeField]
        private SpriteRenderer m_HourArrowRenderer, m_MinuteArrowRenderer;

        [Header("> Glass")]
        [SerializeField]
        private SpriteRenderer m_Glass;

        [Header("> Eyes")]
        [SerializeField]
        private Transform m_EyesEmpty;
        [SerializeField]
        private ClockEyeBehaviour m_LeftEye;

        [SerializeField]
        private ClockEyeBehaviour m_RightEye;

        [Header("> Mouth")]
        [SerializeField]
        private Transform m_Mouth;
        [SerializeField]
        private SpriteRenderer m_MouthRenderer;

        [SerializeField]
        private Transform m_Teeth_Up;
        [SerializeField]
        private SpriteRenderer m_Teeth_UpRenderer;

        [SerializeField]
        private Transform m_Teeth_Down;
        [SerializeField]
        private SpriteRenderer m_Teeth_DownRenderer;

        [Header("> Cogs")]
        [SerializeField] private ClockBossCogManager m_CogManager;

        #endregion

        #region SETTINGS

        [Header("SETTINGS")]

        [SerializeField]
        private Color m_VignetteColor = Color.blue;

        /// <summary>
        /// Degrees per second around Z, multiplied by m_ArrowSpeed. While happy (speed 5), the hour
        /// hand turns -50 × 5 = -250° per second.
        /// </summary>
        [SerializeField]
        private float m_HourRotationSpeed = -50;

        [SerializeField]
        private float m_MinuteRotationSpeed = -300;

        [SerializeField]
        private Color m_HeadAngryColor = Color.red;

        /// <summary>
        /// Multiplier for both hands: Idle and CO_Reset set 1, Happy sets 5, and Sad and Die set 0.
        /// </summary>
        [Header("> Arrows")]
        [SerializeField]
        private float m_ArrowSpeed = 1;

        /// <summary>
        /// Idle sets the mouth scale between this value and m_MouthOpen_2, using m_MouthTimer.
        /// </summary>
        [SerializeField]
        private Vector3 m_MouthOpen_1 = new Vector3(1, 1, 1);

        [SerializeField]
        private Vector3 m_MouthOpen_2 = new Vector3(1, 0.8f, 1);

        /// <summary>
        /// Idle places the upper teeth's local y between this value and m_TeethTopDownPosition,
        /// using the same timer.
        /// </summary>
        [SerializeField]
        private float m_TeethTopUpPosition = -0.484f;

        [SerializeField]
        private float m_TeethTopDownPosition = -0.51f;

        [SerializeField]
        private float m_IdleSpeed = 0.5f;

        /// <summary>
        /// Sad overwrites both defaults with the teeth's current local positions, then tweens the
        /// teeth back to them.
        /// </summary>
        [SerializeField]
        private Vector3 m_TeethUpDefaultPosition = Vector3.zero;

        [SerializeField]
        private Vector3 m_TeethDownDefaultPosition = Vector3.zero;

        /// <summary>
        /// Local y values the upper and lower teeth move to during Sad.
        /// </summary>
        [SerializeField]
        private float m_TeethUpSad = -0.59f;

        [SerializeField]
        private float m_TeethDownSad = -0.86f;

        #endregion

        /// <summary>
        /// A 0..1 value that Idle computes from the current time.
        /// </summary>
        private float
            m_MouthTimer;


        /// <summary>
        /// Appear captures this value before any reaction moves the head. CO_Reset snaps
        /// m_HeadParent back to it.
        /// </summary>
        private Vector3
            m_HeadStartLocalPosition;

        /// <summary>
        /// Handle to the pending CO_Reset. Happy and Sad stop it before starting a new one, so the
        /// reset delay counts from the latest reaction.
        /// </summary>
        private Coroutine Reset;

        #region EVENTS

        /// <summary>
        /// Raised by CO_HeadApparition when the head is revealed. The cog manager shows its cogs on
        /// this event.
        /// </summary>
        public Action OnAppeared;
        public Action OnAppearedInstant;

        #endregion


        /// <summary>
        /// DisableReset runs before the appearance starts. EnableReset comes later: at once on the
        /// instant path, or 4 s after the power on the timed path.
        /// </summary>
        protected override void Start()
        {
            DataManager.Instance.Data.Boss_Clock_Seen = true;
            DisableReset();
            InitializePostProcess();
            StartCoroutine(CO_Appear(4f));
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += ChangeStateToHappy;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += ChangeStateToSad;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        /// <summary>
        /// Going from LOAD_RUN straight into INGAME skips the intro: the coroutine waits one frame,
        /// shows the finished state and places the camera. Otherwise it waits the delay (4 s from
        /// Start) and runs the full Appear sequence.
        /// </summary>
        private IEnumerator CO_Appear(float delay)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.LOAD_RUN
                && SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME)
            {
                yield return null;
                AppearInstant();
                PlaceCameraToDefaultPositionForBoss();
                EnableReset();
                yield break;
            }

            yield return new WaitForSeconds(delay);
            Appear();

        }

        #region APPEAR

        /// <summary>
        /// Puts the boss straight into the state the timed intro ends in, with no tweens. Unlike
        /// CO_HeadApparition, it leaves the vignette hidden and enables quick restart, but only if
        /// an InterfaceManager instance exists.
        /// </summary>
        private void AppearInstant()
        {
            m_EyesEmpty.localScale = Vector3.one;

            m_Head.enabled = true;
            m_MinuteArrowRenderer.enabled = true;
            m_HourArrowRenderer.enabled = true;
            m_Glass.enabled = true;
            m_MouthRenderer.enabled = true;
            m_Teeth_UpRenderer.enabled = true;
            m_Teeth_DownRenderer.enabled = true;

            m_MinuteArrowHighlightRenderer.enabled = false;
            m_HourArrowHighlightRenderer.enabled = false;
            m_HeadHighlight.enabled = true;

            m_Parent.localScale = Vector3.one * 2f;

            m_HeadHighlight.enabled = false;

            // The particle prefab is instantiated at the world origin as a child of this object.
            // Each child's ParticleSystem is then stored in m_Particles by index.
            GameObject particles = Instantiate(m_ParticleSystemParent, new Vector3(0f, 0f, 0f), Quaternion.identity, transform);
            m_Particles = new ParticleSystem[particles.transform.childCount];

            for (int i = 0; i < particles.transform.childCount; i++)
            {
                m_Particles[i] = particles.transform.GetChild(i).GetComponent<ParticleSystem>();
            }

            SetVignetteColor(m_VignetteColor);
            ShowVignette(false);
            m_LeftEye.FollowMouse = true;
            m_RightEye.FollowMouse = true;

            OnAppearedInstant?.Invoke();

            if(SingletonMonoBehaviour<InterfaceManager>.Instance)
            {
                SingletonMonoBehaviour<InterfaceManager>.Instance.EnableQuickRestart();
            }

            Idle();
        }

        /// <summary>
        /// Timeline measured from this call: the hand highlights fade in from 1 s to 2 s, the eyes
        /// scale up at 3 s, the parent shakes from 3.65 s to 5 s, the head is revealed at 4.5 s,
        /// the name shows at 6 s, idle and eye tracking start at 8 s, and the power fires at 11.5
        /// s.
        /// </summary>
        protected override void Appear()
        {
            AudioManager.Play(AudioEvents.BossClock_Appear);

            m_HeadStartLocalPosition = m_HeadParent.transform.localPosition;

            m_State = BossState.APPEAR;

            m_HourArrowHighlightRenderer.DOFade(1, 1).SetDelay(1);
            m_MinuteArrowHighlightRenderer.DOFade(1, 1).SetDelay(1);

            m_EyesEmpty.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutBack).SetDelay(3);

            
            m_Parent.DOShakePosition(1.35f, 0.1f).SetDelay(3.65f);

            ShowName(6f);

            StartCoroutine(CO_HeadApparition(4.5f));
            StartCoroutine(CO_Idle(8f));
            StartCoroutine(CO_UsePower(11.5f));
        }

        private IEnumerator CO_Idle(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_LeftEye.FollowMouse = true;
            m_RightEye.FollowMouse = true;
            Idle();
        }

        /// <summary>
        /// Swaps the highlight silhouettes for the real renderers, gives a scale pop, and spawns
        /// the particles and the visible vignette.
        /// </summary>
        private IEnumerator CO_HeadApparition(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_Head.enabled = true;
            m_MinuteArrowRenderer.enabled = true;
            m_HourArrowRenderer.enabled = true;
            m_Glass.enabled = true;
            m_MouthRenderer.enabled = true;
            m_Teeth_UpRenderer.enabled = true;
            m_Teeth_DownRenderer.enabled = true;

            m_MinuteArrowHighlightRenderer.enabled = false;
            m_HourArrowHighlightRenderer.enabled = false;
            m_HeadHighlight.enabled = true;

            // The two tweens run back to back: the parent grows to 2.1 over 0.2 s, then after a
            // 0.2 s delay shrinks back to 2.
            m_Parent.DOScale(Vector3.one * 2.1f, 0.2f);

            m_Parent.DOScale(Vector3.one * 2, 0.2f).SetDelay(0.2f);

            m_HeadHighlight.DOFade(0f, 0.4f);
            OnAppeared?.Invoke();

            GameObject particles = Instantiate(m_ParticleSystemParent, new Vector3(0f, 0f, 0f), Quaternion.identity, transform);
            m_Particles = new ParticleSystem[particles.transform.childCount];

            for (int i = 0; i < particles.transform.childCount; i++)
            {
                m_Particles[i] = particles.transform.GetChild(i).GetComponent<ParticleSystem>();
            }

            SetVignetteColor(m_VignetteColor);
            ShowVignette(true);
        }

        #endregion

        #region IDLE

        /// <summary>
        /// base.Update still runs after death; only the bobbing and hand rotation stop.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (m_IsDead)
            {
                return;
            }

            MoveHead();
            RotateArrows();
        }

        /// <summary>
        /// PingPong(Time.time, 1) goes 0→1→0 every 2 s. At Time.time 1.5, t = 0.5 and the local y
        /// is 0.075.
        /// </summary>
        private void MoveHead()
        {
            float t = Mathf.PingPong(Time.time, 1f);

            m_ParentVisual.transform.localPosition = Vector3.Lerp(Vector3.zero, Vector3.up * 0.15f, t);
        }

        /// <summary>
        /// Scaling by deltaTime keeps the turn rate independent of frame rate. At 60 fps while
        /// idle, the minute hand turns -300/60 = -5° per frame.
        /// </summary>
        private void RotateArrows()
        {
            m_HourArrow.transform.Rotate(Vector3.forward * Time.deltaTime * m_HourRotationSpeed * m_ArrowSpeed);
            m_MinuteArrow.transform.Rotate(Vector3.forward * Time.deltaTime * m_MinuteRotationSpeed * m_ArrowSpeed);
        }

        /// <summary>
        /// Sets the mouth pose once, from the time of the call; Update does not call Idle. At
        /// Time.time 3 with m_IdleSpeed 0.5, PingPong(1.5, 1) = 0.5, giving mouth scale (1, 0.9, 1)
        /// and upper-teeth y -0.497.
        /// </summary>
        protected override void Idle()
        {
            m_State = BossState.IDLE;
            m_Idle = true;

            m_ArrowSpeed = 1f;
            m_MouthTimer = Mathf.PingPong(Time.time * m_IdleSpeed, 1f);

            m_Mouth.transform.localScale = Vector3.Lerp(m_MouthOpen_1, m_MouthOpen_2, m_MouthTimer);

            float t = Mathf.Lerp(m_TeethTopUpPosition, m_TeethTopDownPosition, m_MouthTimer);
            // Only y is replaced; the upper teeth keep their x and z.
            Vector3 _teethPosition = m_Teeth_Up.transform.localPosition;
            _teethPosition.y = t;

            m_Teeth_Up.transform.localPosition = _teethPosition;
        }

        #endregion

        #region HAPPY

        /// <summary>
        /// Ignored while m_IsHappy is set, until CO_Reset clears it. The hands turn five times
        /// faster and the cogs speed up. The head wobbles and hops three times over 1.5 s, and the
        /// eyes stop tracking the mouse.
        /// </summary>
        protected override void Happy()
        {
            if (m_IsHappy)
            {
                return;
            }

            AudioManager.Play(AudioEvents.BossClock_Happy,pitch: UnityEngine.Random.Range(0.9f, 1.2f));
            OnHappy?.Invoke();
            m_IsHappy = true;

            m_ArrowSpeed = 5f;

            m_CogManager.SpeedUpCogs();

            // The delays chain the rotations: -10° by 0.3 s, +10° by 0.9 s, -10° by 1.5 s. The
            // last tween returns the head to 0 from 1.2 s to 1.5 s.
            m_HeadParent.DORotate(Vector3.forward * -10f, 0.3f);
            m_HeadParent.DORotate(Vector3.forward * 10f, 0.6f).SetDelay(0.3f);
            m_HeadParent.DORotate(Vector3.forward * -10f, 0.6f).SetDelay(0.9f);
            m_HeadParent.DORotate(Vector3.zero, 0.3f).SetDelay(1.2f);

            m_HeadParent.DOLocalJump(m_HeadParent.transform.localPosition, 0.2f, 3, 1.5f, false);
            
            m_LeftEye.FollowMouse = false;
            m_RightEye.FollowMouse = false;
            
            // Cancels an earlier pending reset so the new 1.5 s timer counts from this reaction.
            // The timer matches the length of the wobble.
            if(Reset != null)
            {
                StopCoroutine(Reset);
            }

            Reset = StartCoroutine(CO_Reset(1.5f));

        }

        /// <summary>
        /// Zooms the camera to ortho size 5, shakes it for 3.4 s and applies the power. The roar
        /// post-process stops after 3.4 s, reset is enabled at 4 s, and the camera returns to size
        /// 6.5.
        /// </summary>
        private IEnumerator CO_UsePower(float delay)
        {
            yield return new WaitForSeconds(delay);

            AudioManager.Play(AudioEvents.BossClock_Power);

            Shaker.Instance.Shake(3.4f, .1f, AnimationCurve.Linear(1f, 1f, 1f, 1f));
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(5f, 1);

            m_ClockPowerBehaviour.UsePower();
            Roar_PostProcess();

            // Invoke finds the method by its string name, so renaming StopRoar_PostProcess or
            // EnableReset stops these calls without a compile error.
            Invoke("StopRoar_PostProcess", 3.4f);

            Invoke("EnableReset", 4f);
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(6.5f, 0.65f ,4f);
        }

        #endregion

        #region THINK

        /// <summary>
        /// Only sets the flag; CO_Reset clears it.
        /// </summary>
        protected override void Think()
        {
            if (m_IsThinking)
            {
                return;
            }

            m_IsThinking = true;

        }

        #endregion

        #region SAD

        /// <summary>
        /// Ignored while m_IsSad is set. Freezes the hands and cogs, squashes the eyes, stretches
        /// the mouth, tints the head and shakes it. It also clenches the teeth for 0.8 s and plays
        /// the steam.
        /// </summary>
        protected override void Sad()
        {
            if (m_IsSad)
            {
                return;
            }

            AudioManager.Play(AudioEvents.BossClock_Angry,pitch: UnityEngine.Random.Range(0.9f, 1.2f));
            OnAngry?.Invoke();
            m_LeftEye.FollowMouse = false;
            m_RightEye.FollowMouse = false;
            m_ArrowSpeed = 0;
            m_CogManager.StopCogs();
            m_IsSad = true;

            m_EyesEmpty.DOScale(new Vector3(1f, 0.63f, 1f), 0.2f);
            m_Mouth.DOScale(new Vector3(1f, 1.06f, 1f), 0.2f);
            m_Head.DOColor(m_HeadAngryColor, 0.2f);

            m_HeadParent.DOShakePosition(0.8f, 0.05f, 10);

            // The teeth's current positions become the targets they return to afterwards.
            m_TeethDownDefaultPosition = m_Teeth_Down.localPosition;
            m_TeethUpDefaultPosition = m_Teeth_Up.localPosition;

            Vector3 _newTeethDownLocalpos = m_TeethDownDefaultPosition;
            Vector3 _newTeethUpLocalpos = m_TeethUpDefaultPosition;

            _newTeethDownLocalpos.y = m_TeethDownSad;
            _newTeethUpLocalpos.y = m_TeethUpSad;

            m_Teeth_Down.DOLocalMove(_newTeethDownLocalpos, 0.2f);
            m_Teeth_Up.DOLocalMove(_newTeethUpLocalpos, 0.2f);


            foreach(ParticleSystem _particle in m_Steam)
            {
                _particle.Play();
            }
            
            if(Reset != null)
            {
                StopCoroutine(Reset);
            }

            // With the 0.8 s delay, the teeth move back from 0.8 s to 1.0 s and finish as CO_Reset
            // runs at 1 s.
            m_Teeth_Down.DOLocalMove(m_TeethDownDefaultPosition, 0.2f).SetDelay(0.8f);
            m_Teeth_Up.DOLocalMove(m_TeethUpDefaultPosition, 0.2f).SetDelay(0.8f);


            Reset = StartCoroutine(CO_Reset(1f));

        }

        /// <summary>
        /// Clears all three reaction flags and restores the hand and cog speed. It kills the
        /// reaction tweens before tweening back, so none of them keep acting on the face after the
        /// reset.
        /// </summary>
        private IEnumerator CO_Reset(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_ArrowSpeed = 1;
            m_IsHappy = false;
            m_IsSad = false;
            m_IsThinking = false;

            m_CogManager.ResetSpeed();

            // Killing the head's remaining rotate and jump tweens first keeps them from moving it
            // after the snap below.
            m_HeadParent.DOKill();
            m_HeadParent.transform.localPosition = m_HeadStartLocalPosition;

            m_HeadParent.localRotation = Quaternion.identity;

            m_EyesEmpty.DOKill();
            m_Mouth.DOKill();
            m_Head.DOKill();

            m_EyesEmpty.DOScale(Vector3.one, 0.2f);
            m_Mouth.DOScale(Vector3.one, 0.2f);
            m_Head.DOColor(Color.white, 0.2f);

            m_Teeth_Down.DOKill();
            m_Teeth_Up.DOKill();

            m_LeftEye.FollowMouse = true;
            m_RightEye.FollowMouse = true;

            Idle();
        }

        #endregion

        /// <summary>
        /// Resets the vignette before the base cleanup runs.
        /// </summary>
        protected override void OnDestroy()
        {
            ResetVignetteValue(false);
            base.OnDestroy();
        }

        /// <summary>
        /// Guarded by m_IsDead, which also stops Update's motion. It fires the death events, stops
        /// the hands and cogs and drops the cogs. The body starts falling at 1.5 s and the object
        /// is destroyed at 6 s.
        /// </summary>
        protected override void Die()
        {
            if(m_IsDead)
            {
                return;
            }

            AudioManager.Play(AudioEvents.BossClock_Death);
            MakeParticleDisappear();

            m_IsDead = true;
            OnDeath?.Invoke();

            // Signals the win for this boss through BossManager.
            SingletonMonoBehaviour<BossManager>.Instance.onWinClock?.Invoke();
            
            m_ArrowSpeed = 0;
            m_CogManager.StopCogs();
            m_LeftEye.FollowMouse = false;
            m_RightEye.FollowMouse = false;

            transform.DOShakePosition(1f, 0.2f);

            m_CogManager.MakeCogsFall();

            StartCoroutine(Co_Fall(1.5f));

            Destroy(gameObject, 6f);
        }

        private IEnumerator Co_Fall(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_Rigidbody.simulated = true;
            m_Rigidbody.AddTorque(1f, ForceMode2D.Impulse);
        }

    }
}
