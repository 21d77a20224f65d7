/*
 * Drives the portal boss: its entrance sequence, its reactions to boss states and its death
 * animation. Start marks the boss as seen and disables reset, and reset is enabled again only at
 * the end of Appear's coroutine. ComputeAnimation maps each BossState to Idle, Sad, Happy or Die,
 * and the per-state flags make repeated calls for the same state do nothing. Happy and Sad play a
 * sound and an animator trigger, then schedule Idle two seconds later. Die schedules
 * DestroyAnimation, which fades the head and hands and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
	public class PortalBossBehaviour : BaseBossBehaviour
	{
		#region Variables

		[SerializeField]
		private Transform[] m_HandPortals;

		[SerializeField]
		private Transform m_HeadPortal;

		[SerializeField]
		private Transform[] m_Hands;

		[SerializeField]
		private Transform m_HeadParent;

		[SerializeField]
		private ParticleSystem[] m_PS_HeadPortal;

		[SerializeField]
		private SpriteRenderer[] m_HeadRenderers;

		[SerializeField]
		private SpriteRenderer[] m_HeadHighlighter;

		[SerializeField]
		private ParticleSystem m_PS_Roar;

		[SerializeField]
		private Animator m_Animator;

		[SerializeField]
		private ParticleSystem m_PS_Disappear;

		[SerializeField]
		private ParticleSystem m_Fog;

		[SerializeField]
		private Color m_VignetteColor = Color.green;

		#endregion

		#region Override

		protected override void Start()
		{
			DataManager.Instance.Data.Boss_Portal_Seen = true;

			DisableReset();

			base.Start();
		}

		protected override void ComputeAnimation(BossState state)
		{
			if (m_IsDead) return;

			switch (state)
			{
				case BossState.IDLE:
					if (m_Idle) return;
					Idle();
					m_Idle = true;
					break;
				case BossState.THINK:
					if (m_IsThinking) return;
					Think();
					m_IsThinking = true;
					break;
				case BossState.SAD:
					if (m_IsSad) return;
					Sad();
					m_IsSad = true;
					break;
				case BossState.HAPPY:
					if (m_IsHappy) return;
					Happy();
					m_IsHappy = true;
					break;
				// APPEAR does nothing here and sets no flag.
				case BossState.APPEAR:
					break;
				case BossState.DIE:
					if (m_IsDead) return;
					Die();
					m_IsDead = true;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), state, null);
			}
		}

		[ContextMenu("APPEAR")]
		protected override void Appear()
		{
			StartCoroutine(CO_PortalApparition());
		} 

		IEnumerator CO_PortalApparition()
		{

			// When a loaded run goes straight into play, the staged entrance is skipped. Hands,
			// head and portals are put in their final pose at once, and reset is enabled
			// immediately.
			if (GameManager.Instance.PreviousState == State.LOAD_RUN &&
				GameManager.Instance.CurrentState == State.INGAME)
			{

				ShowVignette(true);
				SetVignetteColor(m_VignetteColor);

				m_Animator.SetTrigger("idle");

				int order = 0;
				//Hide Hands
				for (int i = 0; i < m_Hands.Length; i++)
				{
					Transform hand = m_Hands[i];
					// m_HandPortals is indexed with the hands' index, so it must be at least as
					// long as m_Hands. DestroyAnimation needs the reverse.
					Transform handPortal = m_HandPortals[i];
					int scaleX = 1;

					// Hands at index 1 and 2 are mirrored on x. With four hands, the pattern is
					// normal, flipped, flipped, normal.
					if (order == 1 || order == 2)
						scaleX = -1;

					hand.localScale = new Vector3(scaleX, 1, 1);

					hand.GetComponent<PortalHandHighlightEffect>().Hide(0.4f);
					hand.GetComponent<PortalHandHighlightEffect>().StartParticleSystem();

					handPortal.transform.localRotation = Quaternion.Euler(0, 0, 0);
					handPortal.transform.localScale = Vector3.one;

					order++;


				}

				foreach (var r in m_HeadRenderers)
				{
					r.maskInteraction = SpriteMaskInteraction.None;
				}

				foreach (var h in m_HeadHighlighter)
				{
					h.maskInteraction = SpriteMaskInteraction.None;
					// A zero-duration fade makes the highlighters transparent without a visible
					// animation.
					h.DOFade(0, 0);
				}


				m_HeadParent.transform.localScale = Vector3.one * 1.2f;
				m_HeadParent.transform.DOScale(Vector3.one, 0.2f).SetDelay(0.3f);
				m_HeadParent.transform.localPosition = new Vector3(0, .65f, 0);

				m_HeadPortal.localScale = Vector3.one * 0.75f;


				m_HeadParent.transform.GetComponent<PortalBossHandMovement>().enabled = true;


				PlaceCameraToDefaultPositionForBoss();

				EnableReset();

				yield break;
			}

			yield return new WaitForSeconds(2);

			AudioManager.Play(AudioEvents.BossPortal_Appear, false);

			yield return new WaitForSeconds(2);

			int index = 0;
			for (int i = 0; i < m_Hands.Length; i++)
			{
				Transform hand = m_Hands[i];
				Transform handPortal = m_HandPortals[i];
				int scaleX = 1;

				if (index == 1 || index == 2)
					scaleX = -1;

				float delayShake = 0.4f;

				// Index 3 gets a 2.4 s shake and a 2 s pause; every other hand gets a 0.2 s shake
				// and waits 0.8 s. For four hands, the loop spends 0.8 + 0.8 + 0.8 + 2 = 4.4 s.
				if (index == 3)
				{
					delayShake = 2f;
					Shaker.Instance.Shake(delayShake + 0.4f, 0.2f);
				}
				else
				{
					delayShake = 0.8f;
					Shaker.Instance.Shake(0.2f);
				}

				// Each hand starts 20% larger and settles to its real, possibly mirrored, scale
				// over 0.2 s after a 0.4 s delay.
				hand.localScale = new Vector3(scaleX, 1, 1) * 1.2f;
				hand.DOScale(new Vector3(scaleX, 1, 1), 0.2f).SetDelay(0.4f);

				hand.GetComponent<PortalHandHighlightEffect>().Hide(0.4f);
				hand.GetComponent<PortalHandHighlightEffect>().StartParticleSystem();

				// The integer overload of Random.Range gives a tilt from -15 to 14 degrees, which
				// the tween brings back to zero in 0.2 s.
				handPortal.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-15, 15));
				handPortal.transform.DOLocalRotate(Vector3.zero, 0.2f);
				handPortal.transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutBack);

				index++;
				yield return new WaitForSeconds(delayShake);
			}

			m_HeadParent.transform.localPosition = new Vector3(0, .65f, 0);
			m_HeadPortal.DOScale(Vector3.one * 0.75f, 0.8f).SetEase(Ease.OutBack);

			foreach (var r in m_HeadRenderers)
			{
				r.maskInteraction = SpriteMaskInteraction.None;
			}

			foreach (var h in m_HeadHighlighter)
			{
				h.maskInteraction = SpriteMaskInteraction.None;
				h.color = Color.white;
				h.DOFade(0, 0.4f).SetDelay(0.4f);
			}
			m_HeadParent.transform.localScale = Vector3.one * 1.2f;
			m_HeadParent.transform.DOScale(Vector3.one, 0.2f).SetDelay(0.3f);
			Shaker.Instance.Shake(0.4f, 2f);
			ShowName(0);

			foreach (var PS in m_PS_HeadPortal)
			{
				PS.Play();
			}

			yield return new WaitForSeconds(1.5f);

			m_PS_Roar.Play();
			Roar_PostProcess();
			ShowVignette(true);
			SetVignetteColor(m_VignetteColor);

			// Both calls fire 2 s later unless a CancelInvoke in Idle, Happy, Sad or Die runs
			// first and drops them.
			Invoke(nameof(StopRoar_PostProcess), 2f);
			Invoke(nameof(EnableReset), 2f);

			m_HeadParent.transform.DOShakePosition(1f, 0.3f, 100, 90, false, true);
			Shaker.Instance.Shake(1, 1);

			yield return new WaitForSeconds(1);

			m_HeadParent.transform.GetComponent<PortalBossHandMovement>().enabled = true;
			m_Animator.SetTrigger("idle");
		}

		/// <summary>
		/// Clears all five flags. When the state method was called through ComputeAnimation, the
		/// flag for the new state is set right after that method returns.
		/// </summary>
		private void ResetStates()
		{
			m_Idle = false;
			m_IsHappy = false;
			m_IsSad = false;
			m_IsThinking = false;
			m_IsDead = false;
		}

		protected override void Idle()
		{
			if (m_Idle) return;

			m_State = BossState.IDLE;
			ResetStates();
			// Cancels every pending Invoke on this component, including the scheduled return to
			// Idle and the roar's delayed calls.
			CancelInvoke();
		}

		protected override void Happy()
		{
			if (m_IsHappy) return;

			AudioManager.Play(AudioEvents.BossPortal_Happy, false, Random.Range(0.9f, 1.2f));

			ResetStates();

			m_State = BossState.HAPPY;

			m_Animator.SetTrigger("happy");
			CancelInvoke();
			Invoke(nameof(Idle), 2f);
		}

		/// <summary>
		/// THINK has no animation, but ComputeAnimation still sets m_IsThinking.
		/// </summary>
		protected override void Think() { }

		protected override void Sad()
		{
			if (m_IsSad) return;

			AudioManager.Play(AudioEvents.BossPortal_Sad, false, Random.Range(0.9f, 1.2f));

			ResetStates();

			m_State = BossState.SAD;

			m_Animator.SetTrigger("sad");
			CancelInvoke();
			Invoke(nameof(Idle), 2f);
		}

		protected override void Die()
		{
			if (m_IsDead) return;

			m_Fog.Stop();

			SingletonMonoBehaviour<BossManager>.Instance.onWinPhantom?.Invoke();

			AudioManager.Play(AudioEvents.BossPortal_Death); 

			m_State = BossState.DIE;

			ResetStates();

			m_Animator.SetTrigger("dead");

			CancelInvoke();
			// Pending calls are cancelled first, so a scheduled Idle cannot run after death.
			Invoke(nameof(DestroyAnimation), 1f);
		}

		private void DestroyAnimation()
		{
			m_PS_Disappear.Play();

			foreach (SpriteRenderer r in m_HeadRenderers)
			{
				r.DOFade(0, 0.4f);
			}


			for (int i = 0; i < m_HandPortals.Length; i++)
			{
				Transform p = m_HandPortals[i];
				m_Hands[i].GetComponent<PortalHandHighlightEffect>().Disappear();
				// Portals shrink between 2 s and 2.3 s, matching the 2.3 s Destroy below, so the
				// object is removed once they have vanished.
				p.DOScale(Vector3.zero, 0.3f).SetDelay(2f);
			}

			m_HeadPortal.DOScale(Vector3.zero, 0.3f).SetDelay(2f);

			Destroy(gameObject, 2.3f);
		}

		protected override void OnDestroy()
		{
			ResetVignetteValue(false);
			base.OnDestroy();
		} 

		#endregion

	}
}
