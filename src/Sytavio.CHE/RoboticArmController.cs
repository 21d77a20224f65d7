/*
 * Draws a cable from a base point to a claw with a LineRenderer and rebuilds its points every
 * frame. The end points follow the two transforms, and the points between them sway on a moving
 * sine wave. The point count is fixed in Start.
 */
using UnityEngine;

namespace Sytavio.CHE 
{
	public class RoboticArmController : MonoBehaviour
	{
		[SerializeField] private Transform m_Claw;
		[SerializeField] private Transform m_BasePoint;
		[Space(5f)]

		[SerializeField] private LineRenderer m_LineRenderer;
		[SerializeField] private int m_SegmentCount = 20;
		[SerializeField] private float m_WaveAmplitude = 0.5f;
		[SerializeField] private float m_WaveFrequency = 1f;

		private Vector3[] m_Positions;

		private void Start()
		{
			m_LineRenderer.positionCount = m_SegmentCount;
			m_Positions = new Vector3[m_SegmentCount];
		}
		private void Update()
		{
			UpdateArm();
		}
		private void UpdateArm()
		{
			Vector3 start = m_BasePoint.position;
			Vector3 end = m_Claw.position;

			for (int i = 0; i < m_SegmentCount; i++)
			{
				// The first and last points are pinned to the base and the claw, so the wave never
				// moves the ends.
				if (i == 0)
				{
					m_Positions[i] = start;
				}
				else if (i == m_SegmentCount - 1)
				{
					m_Positions[i] = m_Claw.position;
				}
				else
				{
					// With 20 segments, i = 1 gives t = 1/19. The sine phase then grows from 0 to
					// 2π along the cable, and Time.time shifts it so the wave travels.
					float t = i / (float)(m_SegmentCount - 1);
					Vector3 pointOnLine = Vector3.Lerp(start, end, t);

					float waveOffset = Mathf.Sin(Time.time * m_WaveFrequency + t * Mathf.PI * 2) * m_WaveAmplitude;

					// The sway follows the base's up axis, not a direction across the cable.
					Vector3 waveDirection = m_BasePoint.up * waveOffset;

					m_Positions[i] = pointOnLine + waveDirection;
				}
			}

			m_LineRenderer.SetPositions(m_Positions);
		}
	}
}
