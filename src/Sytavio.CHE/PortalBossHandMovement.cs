/*
 * Each frame, Move eases the local position toward a random target inside a circle of m_Radius
 * around the anchor in the XY plane. Rotate smooth-damps the Z angle toward a random target within
 * plus or minus m_MaxAngle. A new position target is drawn when the part comes within 0.01 of it
 * or when its journey time runs out. A new angle is drawn once the part is within 0.5 degrees of
 * the current one. OnEnable takes the anchor from the current local position, so re-enabling
 * re-centres the drift.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    // Floats a part of the portal boss around the place it has when enabled (the boss enables it once it has come out of its
    // portal): it drifts to random points within a radius and sways slightly.
    public class PortalBossHandMovement : MonoBehaviour
    {
        #region FIELDS

        [Header("MOVEMENT SETTINGS")]
        [SerializeField] private float m_Radius = 0.3f;
        [SerializeField] private float m_Speed = 1.0f;
        [SerializeField] private Vector2 m_JourneyTime = new Vector2(1.5f, 3.0f);
        [SerializeField] private AnimationCurve m_SpeedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        [Header("ROTATION SETTINGS")]
        [SerializeField] private float m_MaxAngle = 5.0f;
        [SerializeField] private float m_RotationSpeed = 30.0f;
        [SerializeField] private float m_RotationSmoothTime = 0.5f;

        private Vector3 m_AnchorLocalPosition;
        private Vector3 m_TargetLocalPosition;
        private float m_CurrentJourneyTime;
        private float m_JourneyProgress;
        private float m_TargetRotation;
        private float m_CurrentRotationVelocity;

        #endregion

        #region METHODS - MONOBEHAVIOUR

        private void OnEnable()
        {
            m_AnchorLocalPosition = transform.localPosition;
            m_CurrentRotationVelocity = 0.0f;
            SetNewTargetPosition();
            SetNewTargetRotation();
        }

        private void Update()
        {
            Move();
            Rotate();
        }

        #endregion

        #region METHODS - MOVEMENT

        private void Move()
        {
            // Progress runs from 0 to 1 over the drawn journey time. For example, with 2 s drawn,
            // each 0.016 s frame adds 0.008, so the target is dropped after 2 s even if it was not
            // reached.
            m_JourneyProgress += Time.deltaTime / m_CurrentJourneyTime;
            m_JourneyProgress = Mathf.Clamp01(m_JourneyProgress);

            float easedProgress = m_SpeedCurve.Evaluate(m_JourneyProgress);

            Vector3 currentPosition = transform.localPosition;
            // The lerp factor is the eased progress times m_Speed times the frame time, so each
            // step covers a small share of the remaining gap. With the default EaseInOut curve the
            // factor is 0 at progress 0, so each journey starts from rest.
            transform.localPosition = Vector3.Lerp(currentPosition, m_TargetLocalPosition, easedProgress * m_Speed * Time.deltaTime);

            if (Vector3.Distance(currentPosition, m_TargetLocalPosition) < 0.01f || m_JourneyProgress >= 1.0f)
            {
                SetNewTargetPosition();
            }
        }

        private void Rotate()
        {
            // SmoothDampAngle and DeltaAngle work on the shortest wrapped difference. A negative
            // target such as -3 is therefore reached near 357 on the euler angle, without turning
            // the long way round.
            float angle = Mathf.SmoothDampAngle(transform.localEulerAngles.z, m_TargetRotation, ref m_CurrentRotationVelocity,
                m_RotationSmoothTime, m_RotationSpeed);
            transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);

            if (Mathf.Abs(Mathf.DeltaAngle(transform.localEulerAngles.z, m_TargetRotation)) < 0.5f)
            {
                SetNewTargetRotation();
            }
        }

        private void SetNewTargetPosition()
        {
            Vector2 randomPoint = Random.insideUnitCircle * m_Radius;
            m_TargetLocalPosition = m_AnchorLocalPosition + new Vector3(randomPoint.x, randomPoint.y, 0.0f);

            m_CurrentJourneyTime = Random.Range(m_JourneyTime.x, m_JourneyTime.y);
            m_JourneyProgress = 0.0f;
        }

        private void SetNewTargetRotation()
        {
            m_TargetRotation = Random.Range(-m_MaxAngle, m_MaxAngle);
        }

        #endregion
    }
}
