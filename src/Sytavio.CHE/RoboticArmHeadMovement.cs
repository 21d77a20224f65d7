/*
 * Moves a robotic head around a base point. Every frame it drifts toward a random target, turns
 * smoothly toward a random angle and counts down to a taunt animation. Each of these picks a fresh
 * random target or delay when the current one is reached or runs out. Start sets the first
 * targets, so Update always has valid values.
 */
using UnityEngine;

namespace Sytavio.CHE 
{
	public class RoboticArmHeadMovement : MonoBehaviour
	{
		[Header("Movement Settings")]
		[SerializeField] private Transform m_Head;
		[SerializeField] private Transform m_BasePoint;
		[SerializeField] private float m_Radius = 2f;
		[SerializeField] private float m_Speed = 1f;

		[Header("Rotation Settings")]
		[SerializeField] private float m_RotationSpeed = 30f;
		[SerializeField] private float m_RotationSmoothTime = 0.5f;

		[Header("Interpolation Settings")]
		[SerializeField] private AnimationCurve m_SpeedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

		[Header("Animator")]
		[SerializeField] private Animator m_Animator;

		[SerializeField] private float m_MinTauntInterval = 5f;
		[SerializeField] private float m_MaxTauntInterval = 15f;
		private Vector2 m_TargetPosition;
		private Vector2 m_CurrentVelocity;
		private float m_JourneyTime;
		private float m_JourneyProgress;
		private float m_TargetRotation;
		private float m_CurrentRotationVelocity;

		private float m_TauntTimer;
		private float m_NextTauntTime;

		/// <summary>
		/// Other code can retune these at runtime. A new Radius only takes effect when the next
		/// target position is chosen.
		/// </summary>
		public float Radius { get => m_Radius; set => m_Radius = value; }
		public float Speed {get => m_Speed; set => m_Speed = value; }
		public float RotationSpeed { get => m_RotationSpeed; set => m_RotationSpeed = value; }
		public float RotationSmoothTime {get => m_RotationSmoothTime; set => m_RotationSmoothTime = value; }
		private void Start()
		{
			SetNewTargetPosition();
			SetNewTargetRotation();
			ScheduleNextTaunt();
		}
		private void Update()
		{
			MoveHead();
			RotateHead();
			HandleTaunt();
		}
		private void MoveHead()
		{
			// Progress is the fraction of the current journey time (1 to 3 seconds) that has
			// passed, clamped to 1.
			m_JourneyProgress += Time.deltaTime / m_JourneyTime;
			m_JourneyProgress = Mathf.Clamp01(m_JourneyProgress);

			float easedProgress = m_SpeedCurve.Evaluate(m_JourneyProgress);

			Vector2 startPosition = m_Head.position;
			// The Lerp factor is eased progress × Speed × deltaTime, so each frame the head covers
			// only that fraction of the remaining gap. For example, 0.5 × 1 × 0.02 moves it 1% of
			// the way. Assigning a Vector2 to position sets z to 0.
			Vector2 newPosition = Vector2.Lerp(startPosition, m_TargetPosition, easedProgress * Speed * Time.deltaTime);
			m_Head.position = newPosition;

			// The head rarely arrives exactly, so a new target is chosen once it is within 0.1
			// units or the journey time has run out.
			if (Vector2.Distance(startPosition, m_TargetPosition) < 0.1f || m_JourneyProgress >= 1f)
			{
				SetNewTargetPosition();
			}
		}
		private void RotateHead()
		{
			// SmoothDampAngle takes the shortest way across the 0/360 wrap, and RotationSpeed caps
			// the turn rate in degrees per second.
			float smoothAngle = Mathf.SmoothDampAngle(m_Head.eulerAngles.z, m_TargetRotation, ref m_CurrentRotationVelocity, RotationSmoothTime, RotationSpeed);
			m_Head.rotation = Quaternion.Euler(0f, 0f, smoothAngle);

			// A new target angle is picked once the head is within one degree of the current one.
			if(Mathf.Abs(Mathf.DeltaAngle(m_Head.eulerAngles.z, m_TargetRotation)) < 1f)
			{
				SetNewTargetRotation();
			}
		}
		private void HandleTaunt()
	    {
		    m_TauntTimer += Time.deltaTime;

			if(m_TauntTimer >= m_NextTauntTime)
			{
				// Without an Animator the taunt is skipped, but the timer is still rescheduled.
				if(m_Animator != null)
				{
					m_Animator.SetTrigger("taunt");
				}
				ScheduleNextTaunt();
			}
	    }
		private void ScheduleNextTaunt()
        {
			m_TauntTimer = 0f;
			m_NextTauntTime = Random.Range(m_MinTauntInterval, m_MaxTauntInterval);
        }
		private void SetNewTargetPosition()
		{
			// The target is a random point inside a circle of Radius around the base's current
			// position.
			Vector2 randomPoint = Random.insideUnitCircle * Radius;
			m_TargetPosition = (Vector2)m_BasePoint.position + randomPoint;

			m_JourneyTime = Random.Range(1f, 3f);
			m_JourneyProgress = 0f;
		}
		private void SetNewTargetRotation()
		{
			m_TargetRotation = Random.Range(0f, 360f);
		}
	}
}
