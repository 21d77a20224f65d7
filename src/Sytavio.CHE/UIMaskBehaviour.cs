/*
 * Each time the mask explanation panel is enabled, it fills in the localized text for its
 * configured mask color and then plays an intro animation.
 */
using DG.Tweening;
using Sytavio.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
	public class UIMaskBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Transform m_Container;

		[SerializeField]
		private Transform m_MaskVisual;
		[SerializeField]
		private Image m_MaskImage;

		[SerializeField]
		private Transform m_MaskStartPosition;
		[SerializeField]
		private Transform m_MaskEndPosition;

		[SerializeField]
		private TMP_Text m_TextExplanation;

		[SerializeField]
		private MASK_COLOR m_MaskColor;


		private void Traduction()
		{
			// Maps the mask color to its key under boss-infos; any other color throws.
			string mask = "";
			switch (m_MaskColor)
			{
				case MASK_COLOR.WHITE:
					mask = "mask_white";
					break;
				case MASK_COLOR.BLACK:
					mask = "mask_black";
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}

			m_TextExplanation.text = LocalizationManager.Instance.GetTraduction()["boss-infos"][mask];
		}

		private void OnEnable()
		{
			Traduction();

			// Running tweens are killed first, so a quick disable and re-enable restarts from the
			// initial pose instead of mixing two animations.
			m_Container.DOKill();
			m_MaskVisual.DOKill();
			m_MaskImage.DOKill();

			Color temp = Color.white;
			temp.a = 0;

			m_MaskImage.color = temp;
			m_MaskImage.DOFade(1, 0.3f);

			m_Container.localScale = new Vector3(0, 1, 1);
			m_MaskVisual.localPosition = m_MaskStartPosition.localPosition;

			m_MaskVisual.DOLocalMove(m_MaskEndPosition.localPosition, 0.5f);
			// The container opens from zero width only after the 0.5 s mask move has finished.
			m_Container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);

		}
	}
}
