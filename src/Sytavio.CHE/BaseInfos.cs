/*
 * Abstract base for a popup panel that shows a price from the subclass's GetPrice and a localized
 * sell hint, and scales its container in or out with a DOTween animation. m_IsShowing makes
 * repeated Show or Hide calls do nothing. While the object is enabled, each controller change
 * re-runs Traduction so the hint's button glyph matches the current scheme.
 */
using Sytavio.Core;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
	public abstract class BaseInfos : MonoBehaviour
	{
		#region Variables

		[SerializeField] protected Transform m_Container;
		[SerializeField] protected TMP_Text m_TextCost;

		[SerializeField] protected TMP_Text m_SellExplanation;

		protected bool m_IsShowing = false;

		#endregion

		#region Unity API
		private void OnEnable()
		{
			ControlSchemeManager.OnControllerChanged += ControlSchemeChanged;
		}

		private void OnDisable()
		{
			ControlSchemeManager.OnControllerChanged -= ControlSchemeChanged;
		}

		private void ControlSchemeChanged(Controller _)
		{
			Traduction();
		}

		#endregion

		#region Methods
		protected abstract string GetPrice();

		protected virtual void Traduction()
		{
			if (m_SellExplanation)
			{
				string sellExplanationString = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["utils"]["sell-explanation"];

				if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
				{
					Sprite sprite = SingletonMonoBehaviour<GlyphManager>.Instance.GetButtonGlyph(RewiredConsts.Action.UiSell);

					string nameSprite = sprite != null ? "<sprite name=\"" + sprite.name + "\">" : "";

					// On gamepad, the "<sprite=4>" placeholder is replaced with a named sprite tag
					// for the glyph bound to the sell action, or removed when no glyph is found.
					// Trim then strips spaces left at the ends.
					sellExplanationString = sellExplanationString.Replace("<sprite=4>", nameSprite).Trim(' ');
				}

				m_SellExplanation.text = sellExplanationString;
			}
		}

		[ContextMenu("SHOW")]
		public virtual void Show()
		{
			if (m_IsShowing) return;

			Traduction();

			m_IsShowing = true;

			// Stops any running scale tween so a Show right after a Hide does not fight the
			// shrinking animation.
			m_Container.DOKill();

			m_Container.DOScale(Vector3.one, .25f)
				.SetEase(Ease.OutBack);

			m_TextCost.text = GetPrice();
		}


		[ContextMenu("HIDE")]
		public virtual void Hide()
		{
			if (!m_IsShowing) return;

			m_IsShowing = false;

			m_Container.DOKill();

			m_Container.DOScale(Vector3.zero, .25f)
				.SetEase(Ease.InBack);

		}

		#endregion
	}
}
