/*
 * Controls one portal hand's visuals: fading its highlight sprites, starting or stopping its
 * portal particles, and playing its disappear effect.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
	public class PortalHandHighlightEffect : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer[] m_Highlights;
		[SerializeField] private SpriteRenderer[] m_HandRenderer;
		[SerializeField] private ParticleSystem[] m_PS_Portal;
		[SerializeField] private ParticleSystem m_PS_Disappear;


		public void Hide(float delay)
		{
			foreach (var h in m_Highlights)
			{
				h.DOFade(0, 0.4f).SetDelay(delay);
			}
		}

		public void StartParticleSystem()
		{
			foreach (var p in m_PS_Portal)
			{
				p.Play();
			}
		}

		public void StopParticleSystem()
		{
			foreach (var p in m_PS_Portal)
			{
				p.Stop();
			}
		}

		public void Disappear()
		{
			foreach (var r in m_HandRenderer)
			{
				r.DOFade(0, 0.4f);
			}

			m_PS_Disappear.Play();
			// Detaching the particle system lets it keep playing even if this hand's hierarchy is
			// destroyed.
			m_PS_Disappear.transform.parent = null;
		}
	}
}
