/*
 * Animates one arm of a clock boss by reacting to events raised by the boss component set in the
 * inspector. Start subscribes to those events, hides the sprites and records each joint's rest
 * rotation. An appear event reveals the arm and enables idle motion. Update then swings each joint
 * around its rest angle, weighted by a blend value that is tweened up from zero. Angry and happy
 * reactions pause the swing, pose the arm base, and after a second fade the swing back in. A death
 * event stops the swing for good and makes the arm base jitter in place.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Sytavio.CHE
{
    public class ClockBossArmBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Source of the appear, angry, happy and death events. It must be assigned before Start
        /// runs, because Start subscribes to it.
        /// </summary>
        [SerializeField] private ClockBossBehaviour m_Boss;

        [SerializeField] private bool m_IsDead;

        [Header("Transforms")]
        [SerializeField] private Transform m_ArmBase;
        [SerializeField] private Transform m_Elbow;
        [SerializeField] private Transform m_FirstFinger;
        [SerializeField] private Transform m_SecondFinger;
        [SerializeField] private Transform m_ThirdFinger;

        [Header("Renderer")]
        [SerializeField] private SpriteRenderer[] m_Renderer;

        /// <summary>
        /// Sign applied to the elbow rest angle and to the reaction pose, so a value of -1 mirrors
        /// the arm.
        /// </summary>
        [SerializeField] private int m_Direction = 1;
        [SerializeField] private bool m_CanMove;
        private bool m_IsOverridingAnimation;
        private float m_OscillationBlend;  // 0 = base, 1 = oscillation

        [Header("Oscillation Settings")]
        [SerializeField] private OscillationSettings m_ArmBaseOscillation = new OscillationSettings {Speed = 2f, Amplitude = 5f};
        [SerializeField] private OscillationSettings m_ElbowOscillation = new OscillationSettings {Speed = 2.3f, Amplitude = 5f};
        [SerializeField] private OscillationSettings m_Finger1Oscillation = new OscillationSettings {Speed = 2.5f, Amplitude = 15f};
        [SerializeField] private OscillationSettings m_Finger2Oscillation = new OscillationSettings {Speed = 2.6f, Amplitude = 15f};
        [SerializeField] private OscillationSettings m_Finger3Oscillation = new OscillationSettings {Speed = 2.7f, Amplitude = 15f};
        [SerializeField] private float m_BlendDuration = 1f;

        private Vector3 m_DefaultArmBaseRotation;
        private Vector3 m_DefaultElbowRotation;
        private Vector3 m_DefaultFirstFingerRotation;
        private Vector3 m_DefaultSecondFingerRotation;
        private Vector3 m_DefaultThirdFingerRotation;

        /// <summary>
        /// Start places the arm base here while it is hidden. Appearing moves it to (0.88, 0, 0).
        /// </summary>
        private Vector3 m_DefaultArmBaseLocalPosition = new Vector3(-0.33f, 0, 0);
        
        /// <summary>
        /// Random phase for each joint, so the joints do not swing in step with each other or with
        /// other arms.
        /// </summary>
        private float m_ArmBaseOffset;
        private float m_ElbowOffset;
        private float m_Finger1Offset;
        private float m_Finger2Offset;
        private float m_Finger3Offset;

        /// <summary>
        /// Pending restore coroutine. A new reaction or a death cancels it so that an older timer
        /// cannot resume the swing early.
        /// </summary>
        private Coroutine m_StopAnimationCoroutine;

        [System.Serializable]
        private struct OscillationSettings
        {
            public float Speed;
            public float Amplitude;
        }
        
        // ----------------------------------------
        // Unity Methods
        // ----------------------------------------
        private void Start()
        {
            // Both appear events end in CanMove, which turns on the oscillation in Update.
            m_Boss.OnAppeared += _ShowArms;
            m_Boss.OnAppearedInstant += ShowArmInstant;
            
            m_Boss.OnAngry += HandleAngry;
            m_Boss.OnHappy += HandleHappy;
            m_Boss.OnDeath += HandleDeath;
            // The renderers stay hidden until one of the appear handlers shows them.
            HideRenderer();
            
            m_DefaultArmBaseRotation = m_ArmBase.localRotation.eulerAngles;
            m_ArmBase.localPosition = m_DefaultArmBaseLocalPosition;
            // The elbow rest angle is set here rather than read from the transform. With a
            // direction of 1 it is 70°; with -1 it is -70°.
            m_DefaultElbowRotation = new Vector3(0f,0f, 70 * m_Direction);
            m_DefaultFirstFingerRotation = m_FirstFinger.localRotation.eulerAngles;
            m_DefaultSecondFingerRotation = m_SecondFinger.localRotation.eulerAngles;
            m_DefaultThirdFingerRotation = m_ThirdFinger.localRotation.eulerAngles;
            
            // Each phase is drawn from 0 to 2π, one full sine period.
            m_ArmBaseOffset = Random.Range(0, 2 * Mathf.PI);
            m_ElbowOffset   = Random.Range(0, 2 * Mathf.PI);
            m_Finger1Offset = Random.Range(0, 2 * Mathf.PI);
            m_Finger2Offset = Random.Range(0, 2 * Mathf.PI);
            m_Finger3Offset = Random.Range(0, 2 * Mathf.PI);
        }
        
        private void OnDestroy()
        {
            // Detaches the handlers so the boss no longer calls into this component once it is
            // destroyed.
            m_Boss.OnAppeared -= _ShowArms;
            m_Boss.OnAppearedInstant -= ShowArmInstant;
            
            m_Boss.OnAngry -= HandleAngry;
            m_Boss.OnHappy -= HandleHappy;
            m_Boss.OnDeath -= HandleDeath;
        }

        private void Update()
        {
            if (m_IsDead)
            {
                // After death the arm base is redrawn every frame near its shown position. The
                // random offset has x and y within 0.1, and z is flattened so the arm does not
                // move in depth.
                var offset = (Random.insideUnitSphere * 0.1f);
                offset.z = 0;
                (m_ArmBase).transform.localPosition = new Vector3(0.88f, 0, 0) + offset;
            }
            
            // After death, override is true and movement is false, so only the jitter above runs.
            if (!m_CanMove || m_IsOverridingAnimation)
                return;

            float time = Time.time;

            ApplyOscillation(m_ArmBase, m_DefaultArmBaseRotation, m_ArmBaseOscillation, time, m_ArmBaseOffset);
            ApplyOscillation(m_Elbow, m_DefaultElbowRotation, m_ElbowOscillation, time, m_ElbowOffset);
            ApplyOscillation(m_FirstFinger, m_DefaultFirstFingerRotation, m_Finger1Oscillation, time, m_Finger1Offset);
            ApplyOscillation(m_SecondFinger, m_DefaultSecondFingerRotation, m_Finger2Oscillation, time, m_Finger2Offset);
            ApplyOscillation(m_ThirdFinger, m_DefaultThirdFingerRotation, m_Finger3Oscillation, time, m_Finger3Offset);
        }
        
        private void HideRenderer()
        {
            foreach (var r in m_Renderer)
                r.enabled = false;
        }

        private void ShowRenderer()
        {
            foreach (var r in m_Renderer)
                r.enabled = true;
        }
        
        // ----------------------------------------
        // Animations and Handling
        // ----------------------------------------
        
        private void _ShowArms()
        {
            StartCoroutine(ShowArms(0.3f));
        }
        
        private void ShowArmInstant()
        {
            ShowRenderer();
            // Moves the arm straight to the end state of the ShowArms tweens, with no animation.
            m_ArmBase.localPosition = new Vector3(0.88f, 0, 0);
            m_Elbow.localRotation = Quaternion.Euler(m_DefaultElbowRotation);
            CanMove();
        }

        private IEnumerator ShowArms(float delay)
        {
            yield return new WaitForSeconds(delay);
            ShowRenderer();
            m_ArmBase.DOLocalMove(new Vector3(0.88f, 0, 0), 1f).SetEase(Ease.OutBack);
            // The elbow tween starts 1.5 s after the move begins, so it runs after the 1 s base
            // move. The oscillation is enabled only when the elbow tween finishes.
            m_Elbow.DOLocalRotate(m_DefaultElbowRotation, 1f).SetEase(Ease.OutBack).SetDelay(1.5f).OnComplete(CanMove);
        }
        
        [ContextMenu("ANGRY ANIMATION")]
        private void HandleAngry()
        {
            m_CanMove = false;
            m_IsOverridingAnimation = true;

            // Animate to angry pose
            m_ArmBase.DOKill();
            (m_ArmBase).DOLocalRotate(new Vector3(0f, 0f, m_DefaultArmBaseRotation.z + (-30 * m_Direction)), .2f);
            (m_ArmBase).DOShakePosition(.9f, .1f, 10, 90, false, true);

            // Restarting the timer means repeated reactions keep the arm posed until 1 s after the
            // last one.
            if (m_StopAnimationCoroutine != null)
                StopCoroutine(m_StopAnimationCoroutine);

            m_StopAnimationCoroutine = StartCoroutine(CO_RemoveAnimationOverride(1f));
        }

        [ContextMenu("HAPPY ANIMATION")]
        private void HandleHappy()
        {
            m_IsOverridingAnimation = true;
            m_CanMove = false;

            m_ArmBase.DOKill();
            (m_ArmBase).DOLocalRotate(new Vector3(0f, 0f, m_DefaultArmBaseRotation.z + (-30 * m_Direction)), .2f);

            if (m_StopAnimationCoroutine != null)
                StopCoroutine(m_StopAnimationCoroutine);

            m_StopAnimationCoroutine = StartCoroutine(CO_RemoveAnimationOverride(1f));
        }
        
        [ContextMenu("HAPPY ANIMATION")]
        private void HandleDeath()
        {
            m_IsOverridingAnimation = true;
            m_CanMove = false;

            // No restore coroutine is started again, so the swing never resumes after death.
            if (m_StopAnimationCoroutine != null)
                StopCoroutine(m_StopAnimationCoroutine);

            m_IsDead = true;
        }


        private IEnumerator CO_RemoveAnimationOverride(float delay)
        {
            yield return new WaitForSeconds(delay);
            // The blend is reset to 0 so the swing does not snap the held pose. CanMove then
            // raises it back to 1.
            m_OscillationBlend = 0f;
            m_IsOverridingAnimation = false;
            CanMove();
        }

        private void CanMove()
        {
            m_CanMove = true;
            // Tweens the blend from its current value to 1 over the blend duration.
            // SetUpdate(true) makes this tween ignore Time.timeScale.
            DOTween.To(() => m_OscillationBlend,
                       x => m_OscillationBlend = x,
                       1f,
                       m_BlendDuration).SetUpdate(true);
        }

        private void ApplyOscillation(Transform target, Vector3 baseRotation, OscillationSettings settings, float time, float offset)
        {
            // Target angle is rest z plus a sine wave. For example, a rest of 0, an amplitude of
            // 15 and a sine of 0.5 give 7.5°.
            float oscillationZ = baseRotation.z + Mathf.Sin(time * settings.Speed + offset) * settings.Amplitude;
            float currentZ = target.localRotation.eulerAngles.z;
            // The lerp starts from the joint's current angle each frame. At a blend of 0 the joint
            // holds its angle. At a blend of 1 it follows the wave exactly. For example, with a
            // current angle of 0, a target of 7.5 and a blend of 0.4, the result is 3°.
            float blendedZ = Mathf.LerpAngle(currentZ, oscillationZ, m_OscillationBlend);

            // Only z is animated; x and y are kept at their rest values.
            target.localRotation = Quaternion.Euler(baseRotation.x, baseRotation.y, blendedZ);
        }
    }
}
