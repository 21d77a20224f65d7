/*
 * Reveals a row of gambit choices in a staggered sequence and only allows selection once it
 * finishes. Appear whitens the lights, fills each choice with the gambit at its position, then for
 * each pivot, 0.5 s apart, grows a beam, fades the lights in, collapses the beam and plays sounds.
 * CallEndAnimationEvent then raises the global animation-end event and sets CanSelect. HideEye and
 * Close forward to the CanvasGachapon on the same object.
 */
using System.Collections.Generic;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
	public class ChoiceApparition : MonoBehaviour
	{
		[SerializeField]
		private ChoiceBehaviour[] m_Choices = null;

		[SerializeField]
		private Transform[] m_Pivots = null;

		[SerializeField]
		private Image[] m_Light = null;

		[SerializeField]
		private Image[] m_LightColor = null;

		private bool m_CanSelect = false;
		public bool CanSelect { get => m_CanSelect; set => m_CanSelect = value; }
		private CanvasGachapon m_GachaponCanvas = null;

		private void Start()
		{
			// Both components must sit on the same GameObject.
			m_GachaponCanvas = GetComponent<CanvasGachapon>();
			foreach (ChoiceBehaviour choice in m_Choices)
			{
				choice.SetUpEvent(this);
			}
		}

		public void Appear(List<SO_Gambit> gambits, Color lightColor)
		{
			CanSelect = false;
			int index = 0;
			foreach (Image image in m_Light)
			{
				image.color = Color.white;
			}

			// Lights of the given color start invisible and fade up to 0.6.
			lightColor.a = 0;
			foreach(Image image in m_LightColor)
			{
				image.color = lightColor;
			}
			foreach(ChoiceBehaviour choice in m_Choices)
			{
				// gambits needs at least as many entries as m_Choices.
				choice.Initialize(gambits[index]);
				choice.Appear((float)index * 0.5f + 1);
				index++;
			}

			index = 0;
			foreach (Transform pivot in m_Pivots)
			{
				pivot.localScale = new Vector3(1, 0, 1);
				pivot.DOScale(Vector3.one, 0.45f).SetDelay(((float)index * 0.5f));
				// m_Light and m_LightColor are read at the pivot index, so each needs at least as
				// many entries as m_Pivots.
				m_Light[index].DOFade(0.6f, 1).SetDelay((float)index * 0.5f + 1);
				m_LightColor[index].DOFade(0.6f, 1).SetDelay((float)index * 0.5f + 1);
				pivot.DOScale(new Vector3(0, 1, 1), 0.45f).SetDelay((float)index * 0.5f + 1);
				AudioManager.Play(Audio.AudioEvents.GachaponRay, false, null, null, 0, (float)index * 0.5f);
				// Volume scales the effect setting: an EffectVolume of 50 gives 0.8 * 50 / 100 =
				// 0.4.
				AudioManager.Play(Audio.AudioEvents.Choir, 
								  false, 
								  (1 + index * 0.1f),
								  0.8f * DataManager.Instance.SettingData.EffectVolume / 100,
								  0, 
								  (float)index * 0.5f);
				index++;
			}
			// After the loop, index equals the pivot count. With 3 pivots the event fires at 2.5
			// s, half a second after the last lights start fading in.
			Invoke(nameof(CallEndAnimationEvent), (float)index * 0.5f + 1);
		}

		private void CallEndAnimationEvent()
		{
			InterfaceManager.Instance.OnGachaponAnimationEnd?.Invoke();
			CanSelect = true;
		}

		public void HideEye()
		{
			m_GachaponCanvas.HideEye();
		}

		public void Close()
		{
			m_GachaponCanvas.Close();
		}

	}
}
