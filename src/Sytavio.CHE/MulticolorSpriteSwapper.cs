/*
 * Cycles the sprite's hue from 0 to 0.5 and back at full saturation and value, keeping its alpha.
 * At speed 0.4, hue 0.5 is reached at 1.25 s.
 */
using UnityEngine;

namespace Sytavio.CHE
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class MulticolorSpriteSwapper : MonoBehaviour
	{
		[SerializeField] private float m_SwapColorSpeed = 0.4f;		

		SpriteRenderer m_Renderer;
		Color temp;

		private void Start()
		{
			m_Renderer = GetComponent<SpriteRenderer>();

		}
		private void Update()
		{
			for (byte i = 0; i < 4; i++)
			{
				temp = Color.HSVToRGB(Mathf.PingPong(Time.time * m_SwapColorSpeed, 0.5f), 1f, 1f);
				temp.a = m_Renderer.color.a;
				m_Renderer.color = temp;
			}
		}
	}
}
