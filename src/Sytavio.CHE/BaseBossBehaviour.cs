/*
 * Drives a boss's mood and its shared screen effects. Start caches the main camera's post-process
 * settings and their starting values, subscribes to the capture events of EnemyManager and
 * SelectionManager and to GameManager's state changes, then calls the subclass's Appear. Capture
 * handlers only set m_State; Update passes it to ComputeAnimation each frame, which calls the
 * matching abstract mood method. A WIN or RESULT state forces DIE, which the state setters never
 * leave. Vignette, distortion and saturation tweens are kept in fields so that each new tween
 * kills the one still running on the same value.
 */
using System;
using DG.Tweening;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Sytavio.CHE
{
    // The base of every boss: its mood (idle, happy when the enemy captures, sad when the player does, thinking, dead when the game
    // is won), played once a frame by ComputeAnimation, and what all bosses share: the name shown on appearing, the vignette and the
    // roar of the post-process, the camera framing and the quick restart locked while the boss appears.
    public abstract class BaseBossBehaviour : MonoBehaviour
    {
        #region FIELDS

        [Header("BOSS")]
        [SerializeField] protected ParticleSystem[] m_Particles;

        [Header("NAME")]
        [SerializeField] private TMP_Text m_TXT_Name;
        [SerializeField] private float m_NameFadeDuration = 0.4f;
        /// <summary>
        /// With the defaults and a delay of 1, ShowName fades in from 1.0 to 1.4 s, holds until 3.9
        /// s and fades out by 4.3 s.
        /// </summary>
        [SerializeField] private float m_NameDuration = 2.5f;

        [Header("POST PROCESS")]
        [SerializeField] private float m_VignetteIntensity = 0.45f;
        [SerializeField] private float m_VignetteDuration = 1.0f;
        /// <summary>
        /// Roar_PostProcess reaches these targets over m_RoarDuration with an OutBack ease;
        /// StopRoar_PostProcess returns to the cached defaults over m_StopRoarDuration.
        /// </summary>
        [SerializeField] private float m_RoarDistortion = -40.0f;
        [SerializeField] private float m_RoarSaturation = -60.0f;
        [SerializeField] private float m_RoarDuration = 0.2f;
        [SerializeField] private float m_StopRoarDuration = 0.6f;

        [Header("CAMERA")]
        [SerializeField] private float m_CameraOrthoSize = 6.5f;
        [SerializeField] private Vector3 m_CameraPosition = new Vector3(0, 0, -10);

        /// <summary>
        /// ComputeAnimation plays nothing for APPEAR, so Update has no effect until a capture, a
        /// setter or a win changes the state.
        /// </summary>
        protected BossState m_State = BossState.APPEAR;
        protected bool m_Idle;
        protected bool m_IsHappy;
        protected bool m_IsSad;
        protected bool m_IsThinking;
        /// <summary>
        /// Once true, ComputeAnimation returns at once for every state, DIE included.
        /// </summary>
        protected bool m_IsDead;

        private PostProcessVolume m_Volume;
        private Vignette m_Vignette;
        private LensDistortion m_LensDistortion;
        private ColorGrading m_ColorGrading;

        /// <summary>
        /// Filled by InitializePostProcess and used as the targets of the reset and stop-roar
        /// tweens.
        /// </summary>
        private Color m_DefaultVignetteColor;
        private float m_DefaultVignetteIntensity;
        private float m_DefaultDistortion;
        private float m_DefaultSaturation;

        /// <summary>
        /// Held so KillTween can stop a running tween before another one starts on the same
        /// setting.
        /// </summary>
        private Tween m_VignetteTween;
        private Tween m_DistortionTween;
        private Tween m_SaturationTween;

        #endregion

        #region EVENTS

        public Action OnAngry;
        public Action OnHappy;
        public Action OnDeath;

        #endregion

        #region METHODS - MONOBEHAVIOUR

        protected virtual void Start()
        {
            // Must come before Appear, since subclasses may show the vignette or roar while
            // appearing and those read the cached settings.
            InitializePostProcess();

            // An enemy capture makes the boss happy, and a capture through the player's selection
            // makes it sad.
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += ChangeStateToHappy;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += ChangeStateToSad;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;

            Appear();
        }

        protected virtual void Update()
        {
            // Runs every frame, so the mood methods are called again and again while the state
            // holds.
            ComputeAnimation(m_State);
        }

        protected virtual void OnDestroy()
        {
            // Each singleton is checked first because it may already be destroyed when the scene
            // is torn down.
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= ChangeStateToHappy;
            }

            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= ChangeStateToSad;
            }

            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }

            if (SingletonMonoBehaviour<InterfaceManager>.Instance)
            {
                // Turns quick restart back on, so it does not stay off if the boss goes away while
                // DisableReset is in force.
                EnableReset();
            }
        }

        #endregion

        #region METHODS - STATES

        protected void Behave(State state)
        {
            // DIE is played right away here instead of waiting for the next Update.
            if (state == State.WIN || state == State.RESULT)
            {
                m_State = BossState.DIE;
                ComputeAnimation(m_State);
            }
        }

        protected virtual void ComputeAnimation(BossState state)
        {
            if (m_IsDead)
            {
                return;
            }

            switch (state)
            {
                // APPEAR is a valid state with nothing to play; any value outside the enum throws.
                case BossState.APPEAR:
                    break;
                case BossState.IDLE:
                    Idle();
                    break;
                case BossState.HAPPY:
                    Happy();
                    break;
                case BossState.THINK:
                    Think();
                    break;
                case BossState.SAD:
                    Sad();
                    break;
                case BossState.DIE:
                    Die();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// The capture arguments are ignored; only the mood matters.
        /// </summary>
        protected void ChangeStateToHappy(BasePieceBehaviour piece, BasePieceBehaviour capturer, TileBehaviour tile)
        {
            // DIE is final: this and the other three setters all leave it in place.
            if (m_State == BossState.DIE)
            {
                return;
            }

            m_State = BossState.HAPPY;
        }

        protected void ChangeStateToSad(BasePieceBehaviour piece, BasePieceBehaviour capturer, TileBehaviour tile)
        {
            if (m_State == BossState.DIE)
            {
                return;
            }

            m_State = BossState.SAD;
        }

        protected void ChangeStateToIdle()
        {
            if (m_State == BossState.DIE)
            {
                return;
            }

            m_State = BossState.IDLE;
        }

        protected void ChangeStateToThink()
        {
            if (m_State == BossState.DIE)
            {
                return;
            }

            m_State = BossState.THINK;
        }

        protected abstract void Appear();

        protected abstract void Idle();

        protected abstract void Happy();

        protected abstract void Think();

        protected abstract void Sad();

        protected abstract void Die();

        #endregion

        #region METHODS - NAME

        protected void ShowName(float delay)
        {
            BossManager bossManager = SingletonMonoBehaviour<BossManager>.Instance;

            m_TXT_Name.text = bossManager.GetBossName(bossManager.GetCurrentBoss());
            // Kills earlier fades so that a second call restarts the sequence instead of
            // overlapping it.
            m_TXT_Name.DOKill();
            // Alpha is zeroed before the text is activated so the name does not flash at full
            // opacity.
            m_TXT_Name.alpha = 0.0f;
            m_TXT_Name.gameObject.SetActive(true);
            m_TXT_Name.DOFade(1.0f, m_NameFadeDuration).SetDelay(delay);
            // The hide delay is the show delay plus the fade-in plus the hold, and the object is
            // turned off only once the fade-out completes.
            m_TXT_Name.DOFade(0.0f, m_NameFadeDuration).SetDelay(delay + m_NameFadeDuration + m_NameDuration)
                .OnComplete(() => m_TXT_Name.gameObject.SetActive(false));
        }

        #endregion

        #region METHODS - QUICK RESTART

        protected void EnableReset()
        {
            SingletonMonoBehaviour<InterfaceManager>.Instance.EnableQuickRestart();
        }

        protected void DisableReset()
        {
            SingletonMonoBehaviour<InterfaceManager>.Instance.DisableQuickRestart();
        }

        #endregion

        #region METHODS - CAMERA & PARTICLES

        protected void PlaceCameraToDefaultPositionForBoss()
        {
            CameraManager cameraManager = SingletonMonoBehaviour<CameraManager>.Instance;

            // Stops camera tweens still running that would otherwise keep changing it after this
            // snap.
            cameraManager.MainCamera.DOKill();
            cameraManager.MainCamera.orthographicSize = m_CameraOrthoSize;
            cameraManager.Move(m_CameraPosition, 0.0f);
        }

        protected void MakeParticleDisappear()
        {
            foreach (ParticleSystem particle in m_Particles)
            {
                // Stops emitting, children included, while particles already out finish their
                // life.
                particle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }

        #endregion

        #region METHODS - POST PROCESS

        protected void InitializePostProcess()
        {
            // The main camera must carry a PostProcessVolume whose profile has a Vignette; lens
            // distortion and color grading are optional and every use checks them for null.
            m_Volume = Camera.main.GetComponent<PostProcessVolume>();
            m_Volume.profile.TryGetSettings(out m_Vignette);
            m_Volume.profile.TryGetSettings(out m_LensDistortion);
            m_Volume.profile.TryGetSettings(out m_ColorGrading);

            m_DefaultVignetteColor = m_Vignette.color.value;
            m_DefaultVignetteIntensity = m_Vignette.intensity.value;

            if (m_LensDistortion != null)
            {
                m_DefaultDistortion = m_LensDistortion.intensity.value;
            }

            if (m_ColorGrading != null)
            {
                m_DefaultSaturation = m_ColorGrading.saturation.value;
            }
        }

        protected void ShowVignette(bool animated)
        {
            // Kills any vignette fade still running so the new target wins.
            KillTween(m_VignetteTween);

            if (animated)
            {
                m_VignetteTween = DOTween.To(() => m_Vignette.intensity.value, x => m_Vignette.intensity.value = x,
                    m_VignetteIntensity, m_VignetteDuration);
            }
            else
            {
                m_Vignette.intensity.value = m_VignetteIntensity;
            }
        }

        protected void SetVignetteColor(Color color)
        {
            m_Vignette.color.value = color;
        }

        protected void ResetVignetteValue(bool animated = true)
        {
            // Nothing to reset when no vignette was found or the post-process was never
            // initialized.
            if (m_Vignette == null)
            {
                return;
            }

            KillTween(m_VignetteTween);
            // The color snaps back at once, while the intensity may animate.
            m_Vignette.color.value = m_DefaultVignetteColor;

            if (animated)
            {
                m_VignetteTween = DOTween.To(() => m_Vignette.intensity.value, x => m_Vignette.intensity.value = x,
                    m_DefaultVignetteIntensity, m_VignetteDuration);
            }
            else
            {
                m_Vignette.intensity.value = m_DefaultVignetteIntensity;
            }

            // Resetting also brings distortion and saturation back to their defaults.
            StopRoar_PostProcess();
        }

        protected void Roar_PostProcess()
        {
            if (m_LensDistortion != null)
            {
                KillTween(m_DistortionTween);
                // With the defaults, distortion goes to -40 and saturation to -60 in 0.2 s; the
                // OutBack ease briefly passes the target before settling.
                m_DistortionTween = DOTween.To(() => m_LensDistortion.intensity.value,
                    x => m_LensDistortion.intensity.value = x, m_RoarDistortion, m_RoarDuration).SetEase(Ease.OutBack);
            }

            if (m_ColorGrading != null)
            {
                KillTween(m_SaturationTween);
                m_SaturationTween = DOTween.To(() => m_ColorGrading.saturation.value,
                    x => m_ColorGrading.saturation.value = x, m_RoarSaturation, m_RoarDuration);
            }
        }

        protected void StopRoar_PostProcess()
        {
            if (m_LensDistortion != null)
            {
                KillTween(m_DistortionTween);
                m_DistortionTween = DOTween.To(() => m_LensDistortion.intensity.value,
                    x => m_LensDistortion.intensity.value = x, m_DefaultDistortion, m_StopRoarDuration);
            }

            if (m_ColorGrading != null)
            {
                KillTween(m_SaturationTween);
                m_SaturationTween = DOTween.To(() => m_ColorGrading.saturation.value,
                    x => m_ColorGrading.saturation.value = x, m_DefaultSaturation, m_StopRoarDuration);
            }
        }

        private void KillTween(Tween tween)
        {
            // The tween fields stay null until their first tween is started.
            if (tween != null)
            {
                tween.Kill();
            }
        }

        #endregion
    }
}
