/*
 * Wanders a flame visual around a center point. It eases its local position toward random targets
 * within m_Radius and picks a new target when it gets close or its journey time runs out.
 */
using UnityEngine;
using DG.Tweening;

namespace Sytavio.CHE 
{
    public class GeishaFlames : MonoBehaviour
    {
        [SerializeField] private Transform m_CenterPosition;
        [SerializeField] private Transform m_Visual;
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private float m_Radius = 2f;

        [Header("Rotation Settings")]
        [Header("Interpolation Settings")]
        [SerializeField] private AnimationCurve m_SpeedCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        private Vector2 m_TargetPosition;
        private Vector2 m_CurrentVelocity;

        /// <summary>
        /// On the first frame m_JourneyTime is still zero. Once time has passed, the division gives
        /// infinity, Clamp01 turns it into 1, and a first random target is chosen.
        /// </summary>
        private float m_JourneyTime;
        private float m_JourneyProgress;

        private float m_TargetRotation;
        private float m_CurrentRotationVelocity;

        void Update()
        {
            MoveFire();
        }

        void MoveFire()
        {
            m_JourneyProgress += Time.deltaTime / m_JourneyTime;
            m_JourneyProgress = Mathf.Clamp01(m_JourneyProgress);

            float curveValue = m_SpeedCurve.Evaluate(m_JourneyProgress);
            Vector2 currentPosition = m_Visual.localPosition;

            // Vector2.Lerp clamps its factor. With speed 1, a curve value of 1 and 60 frames per
            // second, each frame covers about 1.7% of the remaining gap, so the flame slows as it
            // nears the target.
            Vector2 newPosition = Vector2.Lerp(
                currentPosition,
                m_TargetPosition,
                curveValue * m_Speed * Time.deltaTime
            );

            m_Visual.localPosition = newPosition;

            // Progress reaching 1 also ends a journey, so the flame takes a new target after 1 to
            // 3 seconds even if the lerp never gets within 0.1.
            if (Vector2.Distance(currentPosition, m_TargetPosition) < 0.1f || m_JourneyProgress >= 1f)
            {
                SetNewTargetPosition();
            }
        }

        void SetNewTargetPosition()
        {
            Vector2 randomOffset = Random.insideUnitCircle * m_Radius;
            // The target is in local coordinates, because it is compared with and written to
            // m_Visual's local position.
            m_TargetPosition = (Vector2)m_CenterPosition.localPosition + randomOffset;

            m_JourneyTime = Random.Range(1f, 3f);
            m_JourneyProgress = 0f;
        }
    }
}
