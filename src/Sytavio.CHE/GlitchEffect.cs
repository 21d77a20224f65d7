/*
 * Swaps the piece's sprite for a random one at random intervals and sets the outline to the
 * matching piece-type sprite from Library.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE 
{
	public class GlitchEffect : MonoBehaviour
	{
		[Header("Settings")]
		[SerializeField] private Sprite[] m_Sprites;
		[SerializeField] private SpriteRenderer m_SpriteRenderer;
		[SerializeField] private SpriteRenderer m_SpriteRendererOutline;

		[SerializeField] private float m_MinInterval = 0.1f;
		[SerializeField] private float m_MaxInterval = 0.5f;

		private float m_Timer;
		private float m_NextChangeTime;

		private void Start()
		{
			ResetTimer();
		}
		private void Update()
		{
			m_Timer += Time.deltaTime;

			// The timer restarts after every change, and the next change time is drawn between the
			// min and max interval.
			if (m_Timer >= m_NextChangeTime)
			{
				if (m_Sprites != null && m_Sprites.Length > 0)
				{
					int rnd =  Random.Range(0, m_Sprites.Length);
					m_SpriteRenderer.sprite = m_Sprites[rnd];
					PieceType type = PieceType.PAWN;
					// The sprite index picks the outline type: 0 to 5 map to pawn, rook, knight,
					// bishop, king and queen. Any higher index keeps the PAWN default.
					switch(rnd)
					{
						case 0:
							type = PieceType.PAWN;
							break;
						case 1:
							type = PieceType.ROOK;
							break;
						case 2:
							type = PieceType.KNIGHT;
							break;
						case 3:
							type = PieceType.BISHOP;
							break;
						case 4:
							type = PieceType.KING;
							break;
						case 5:
							type = PieceType.QUEEN;
							break;
					}
					m_SpriteRendererOutline.sprite = Library.Instance.GetSprite(type);
				}

				ResetTimer();
			}
		}

		private void ResetTimer()
		{
			m_Timer = 0f;
			m_NextChangeTime = Random.Range(m_MinInterval, m_MaxInterval);
		}
	}
}
