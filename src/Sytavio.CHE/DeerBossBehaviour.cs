/*
 * Drives the deer boss's look and mood on screen. Start subscribes to capture and game-state
 * events and marks the boss as seen. It then clones the outline material and darkens the vignette.
 * Next it either shows the boss at once, when a loaded run resumes straight into INGAME, or plays
 * a timed intro that starts after 4 seconds. Update animates the cloned outline every frame.
 * Happy, Think and Sad each set a flag and share one Reset coroutine that clears the flags and
 * returns to Idle. Die fades every body part to black and destroys the object after 4 seconds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class DeerBossBehaviour : BaseBossBehaviour
    {
        [Header("MATERIALS")]
        [SerializeField] private Material m_DefaultMaterial = null;
        [SerializeField] private Material m_OutLineMaterial = null;
        [SerializeField] private Gradient m_GradientIdle = null;
        [SerializeField] private SpriteRenderer[] m_Halos = null;
        [SerializeField] private ParticleSystem m_Fog = null;

        [Header("HEAD")]
        [SerializeField] private Transform m_Head = null;
        [SerializeField] private ParticleSystem m_PS_SkullAppear = null;
        [SerializeField] private SpriteRenderer m_SkullHighlight = null;
        [SerializeField] private SpriteRenderer m_SkullHead = null;
        [SerializeField] private SpriteRenderer m_SkullHeadCrack = null;

        [Header("BODY")]
        [SerializeField] private ParticleSystem m_PS_BodyAppear = null;
        [SerializeField] private SpriteRenderer m_Body = null;
        [SerializeField] private SpriteRenderer m_ShoulderArmor_1 = null;
        [SerializeField] private SpriteRenderer m_ShoulderArmor_2 = null;
        [SerializeField] private SpriteRenderer[] m_ArmsPart = null;
        [SerializeField] private SpriteRenderer[] m_MaterialToChange = null;

        [Header("POWER")]
        [SerializeField] private DeerBossPower m_DeerPower = null;

        [SerializeField] private ParticleSystem[] m_PS_Laugh = null;

        /// <summary>
        /// Per-instance copy of m_OutLineMaterial, so the colour and width written in Update go to
        /// this copy and not to the shared asset.
        /// </summary>
        private Material m_OutlineMaterialCopy = null;

        /// <summary>
        /// Handle of the pending CO_Reset. Happy, Think and Sad stop it before starting a new one,
        /// so only the latest mood's return-to-idle timer is running.
        /// </summary>
        private Coroutine Reset = null;

        /// <summary>
        /// Kept as a field so Die can tween it down to 0 while Update keeps writing it to the
        /// material after the oscillation has stopped.
        /// </summary>
        private float m_OutlineWidth;

        protected override void Start()
        {
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += ChangeStateToHappy;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += ChangeStateToSad;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;

            // The width is zeroed on the shared asset before the copy is made below, so the copy
            // also starts with no outline.
            m_OutLineMaterial.SetFloat("_OutlineWidth", 0);

            DataManager.Instance.Data.Boss_Deer_Seen = true;

            m_OutlineMaterialCopy = new Material(m_OutLineMaterial);

            InitializePostProcess();
            SetVignetteColor(Color.black);
            ShowVignette(true);

            // Reset stays disabled until CO_UsePower enables it 10 s after the power, or until
            // AppearInstant enables it on the resume path.
            DisableReset();

            // When resuming a loaded run straight into play, the intro is skipped. No apparition
            // sound, delayed Appear or power coroutine runs on this path.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.LOAD_RUN &&
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME)
            {
                AppearInstant();
                return;
            }

            AudioManager.Play(AudioEvents.Boss_Deer_Apparition, false, customVolume: 0.5f);
            Invoke(nameof(Appear), 4);
        }

        public void ChangeMaterialOutline()
        {
            for (int i = 0; i < m_MaterialToChange.Length; i++)
            {
                m_MaterialToChange[i].material = m_OutlineMaterialCopy;
            }
        }

        protected override void OnDestroy()
        {
            ResetVignetteValue();

            base.OnDestroy();
        }

        protected override void Update()
        {
            if (!m_IsDead)
            {
                // Rises from 0 to 1 over 5 s, then falls back over the next 5 s. At 7.5 s it is
                // 0.5, which gives the gradient's middle colour and a width of Lerp(0.04, 0.07,
                // 0.5) = 0.055.
                float blend = Mathf.PingPong(Time.time / 5, 1f);

                if (m_IsSad)
                {
                    m_OutlineMaterialCopy.SetColor("_OutlineColor", Color.red);
                }
                else
                {
                    m_OutlineMaterialCopy.SetColor("_OutlineColor", m_GradientIdle.Evaluate(blend));
                }

                m_OutlineWidth = Mathf.Lerp(0.04f, 0.07f, blend);
            }

            // This line sits outside the death check, so after Die the width tweened toward 0
            // still reaches the material each frame.
            m_OutlineMaterialCopy.SetFloat("_OutlineWidth", m_OutlineWidth);

            base.Update();
        }

        /// <summary>
        /// Timeline from the call: halos blacken from 2 s to 4 s, and the head shakes for 5 s. The
        /// skull pops in at 4 s, scales to 1.2 and returns to 1 at 5 s. The body parts fade in at
        /// 4.2 s, when the outline material is also applied. The power fires at 8.5 s.
        /// </summary>
        protected override void Appear()
        {
            foreach (var sprite in m_Halos)
            {
                sprite.DOColor(Color.black, 2).SetDelay(2);
            }

            StartCoroutine(CO_UsePower(8.5f));

            for (int i = 0; i < m_ArmsPart.Length; i++)
            {
                // A zero-duration fade hides the arms, so they can fade back in with the body at
                // 4.2 s.
                m_ArmsPart[i].DOFade(0, 0);
            }

            m_ShoulderArmor_1.DOFade(0, 0);
            m_ShoulderArmor_2.DOFade(0, 0);

            m_State = BossState.APPEAR;
            m_PS_SkullAppear.Play();

            m_Head.DOShakePosition(5, 0.2f);
            m_SkullHighlight.DOFade(1, 2).SetDelay(1.5f);
            m_SkullHead.DOFade(1, 0.2f).SetDelay(4);
            m_SkullHeadCrack.DOFade(1, 0.2f).SetDelay(4);
            m_Head.DOScale(Vector3.one * 1.2f, 0.2f).SetDelay(4);
            m_Head.DOScale(Vector3.one, 0.2f).SetDelay(5f);

            m_SkullHighlight.DOFade(0, 0.5f).SetDelay(4);
            StartCoroutine(CO_PlayBodyAppearParticle(4));
            ShowName(4.5f);

            m_Body.DOFade(1, 0.2f).SetDelay(4.2f);
            for (int i = 0; i < m_ArmsPart.Length; i++)
            {
                m_ArmsPart[i].DOFade(1, 0.2f).SetDelay(4.2f);
            }
            m_ShoulderArmor_1.DOFade(1, 0.2f).SetDelay(4.2f);
            m_ShoulderArmor_2.DOFade(1, 0.2f).SetDelay(4.2f);
            Invoke(nameof(ChangeMaterialOutline), 4.2f);
        }

        private void AppearInstant()
        {
            foreach (var sprite in m_Halos)
            {
                sprite.color = Color.black;
            }

            m_SkullHead.DOFade(1, 0);
            m_Body.DOFade(1, 0);
            m_SkullHeadCrack.DOFade(1, 0);

            for (int i = 0; i < m_ArmsPart.Length; i++)
            {
                m_ArmsPart[i].DOFade(1, 0);
            }
            m_ShoulderArmor_1.DOFade(1, 0);
            m_ShoulderArmor_2.DOFade(1, 0);

            ChangeMaterialOutline();

            // The intro power coroutine never runs on this path, so Reset is enabled here
            // directly.
            EnableReset();
        }

        private IEnumerator CO_PlayBodyAppearParticle(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_PS_BodyAppear.Play();
        }

        protected override void Idle()
        {
            m_State = BossState.IDLE;
            m_Idle = true;
        }

        protected override void Happy()
        {
            // A repeat call is ignored while m_IsHappy is set. Only CO_Reset clears the flag, 1.5
            // s after the latest mood call.
            if (m_IsHappy)
            {
                return;
            }

            AudioManager.Play(AudioEvents.S_Boss_Deer_Happy, customVolume: UnityEngine.Random.Range(0.9f, 1.2f));

            // The head bob and arm animator subscribe to this event for their laugh motion.
            OnHappy?.Invoke();
            m_State = BossState.HAPPY;
            m_IsHappy = true;

            if (Reset != null)
            {
                StopCoroutine(Reset);
            }

            foreach (var item in m_PS_Laugh)
            {
                item.Play();
            }

            Reset = StartCoroutine(CO_Reset(1.5f));
        }

        protected override void Think()
        {
            // Works like Happy but with no sound or event, only the state, the flag and the shared
            // reset timer.
            if (m_IsThinking)
            {
                return;
            }

            m_State = BossState.THINK;
            m_IsThinking = true;

            if (Reset != null)
            {
                StopCoroutine(Reset);
            }

            Reset = StartCoroutine(CO_Reset(1.5f));
        }

        protected override void Sad()
        {
            if (m_IsSad)
            {
                return;
            }

            AudioManager.Play(AudioEvents.S_Boss_Deer_Sad, customVolume: UnityEngine.Random.Range(0.8f, 1.1f));

            // Sad raises OnAngry, which triggers the head shake and the arm hold. m_IsSad also
            // turns Update's outline red until CO_Reset clears it.
            OnAngry?.Invoke();
            m_State = BossState.SAD;
            m_IsSad = true;

            if (Reset != null)
            {
                StopCoroutine(Reset);
            }

            Reset = StartCoroutine(CO_Reset(1.5f));
        }

        protected override void Die()
        {
            // Guards against a second death. m_IsDead also freezes the oscillation in Update.
            if (m_IsDead)
            {
                return;
            }

            SingletonMonoBehaviour<BossManager>.Instance.onWinDeer?.Invoke();
            AudioManager.Play(AudioEvents.S_Boss_Deer_Dead, customVolume: UnityEngine.Random.Range(0.8f, 1.1f));


            OnDeath?.Invoke();
            m_Fog.Stop();
            m_State = BossState.DIE;
            m_IsDead = true;
            // Tweens the width field to 0 over 1 s, and Update forwards it to the material. When
            // the tween completes, the arms and body are switched back to the default material.
            DOTween.To(() => m_OutlineWidth, x => m_OutlineWidth = x, 0f, 1f)
                .OnComplete(() => ResetMaterialColor());

            for (int i = 0; i < m_ArmsPart.Length; i++)
            {
                // Each part turns black between 1 s and 2 s, then fades out between 2 s and 2.5 s,
                // well before the object is destroyed at 4 s.
                m_ArmsPart[i].DOColor(Color.black, 1).SetDelay(1f);
                m_ArmsPart[i].DOFade(0f, 0.5f).SetDelay(2f);
            }
            m_SkullHeadCrack.DOColor(Color.black, 0.5f);
            m_ShoulderArmor_1.DOColor(Color.black, 1f).SetDelay(1f);
            m_ShoulderArmor_1.DOFade(0f, 0.5f).SetDelay(2f);

            m_ShoulderArmor_2.DOColor(Color.black, 1f).SetDelay(1f);
            m_ShoulderArmor_2.DOFade(0f, 0.5f).SetDelay(2f);

            m_Body.DOColor(Color.black, 1f).SetDelay(1f);
            m_Body.DOFade(0f, 0.5f).SetDelay(2f);

            Destroy(this.gameObject, 4);
        }
        /// <summary>
        /// Gives only the arm parts and the body the default material again. The other renderers in
        /// m_MaterialToChange keep the outline copy.
        /// </summary>
        private void ResetMaterialColor()
        {
            foreach (var material in m_ArmsPart)
            {
                material.material = m_DefaultMaterial;
            }

            m_Body.material = m_DefaultMaterial;
        }

        /// <summary>
        /// Fires the roar after the intro delay. The shake and the roar post-process both last 3.4
        /// s. Reset is enabled 10 s after the power is used.
        /// </summary>
        private IEnumerator CO_UsePower(float delay)
        {
            yield return new WaitForSeconds(delay);

            Shaker.Instance.Shake(3.4f, 0.1f, AnimationCurve.Linear(1, 1, 1, 1));
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(5, 1, 0);
            m_DeerPower.UsePower();

            Roar_PostProcess();
            Invoke(nameof(StopRoar_PostProcess), 3.4f);
            
            SingletonMonoBehaviour<CameraManager>.Instance.ChangeOrthoSize(6.5f, 0.65f, 4);
           

            Invoke(nameof(EnableReset), 10);
        }

        /// <summary>
        /// Clears all three mood flags together, so the boss returns to Idle 1.5 s after whichever
        /// mood call came last.
        /// </summary>
        private IEnumerator CO_Reset(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_IsHappy = false;
            m_IsSad = false;
            m_IsThinking = false;

            Idle();
        }
    }
}
