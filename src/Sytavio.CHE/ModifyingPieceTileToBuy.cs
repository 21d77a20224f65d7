/*
 * Shop tile for a piece whose explanation shows two extra panels, one for the modifying variant
 * and one for the default variant. By default the panels use the golden piece and wooden piece
 * keys, and these keys can be changed in the inspector. `InitializeText` adds their localized
 * texts to the base tile text. The show and hide overrides animate the main panel together with
 * both extra panels.
 */
using TMPro;
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{
	public class ModifyingPieceTileToBuy : TileToBuy
	{
		[Header("SETTINGS")]
		[SerializeField] private string m_Localization_ModifyingHeader = "golden-piece-name";
		[SerializeField] private string m_Localization_ModifyingDescription = "golden-piece-desc";
		[SerializeField] private string m_Localization_DefaultHeader = "wooden-piece-name";
		[SerializeField] private string m_Localization_DefaultDescription = "wooden-piece-desc";

		[SerializeField] private TMP_Text m_HeaderModifyingExplanation;
		[SerializeField] private TMP_Text m_DescriptionModifyingExplanation;
		[SerializeField] private TMP_Text m_HeaderDefaultExplanation;
		[SerializeField] private TMP_Text m_DescriptionDefaultExplanation;
		[SerializeField] private Transform m_Explanation_Default;
		[SerializeField] private Transform m_Explanation_Modifier;

		protected override void InitializeText()
		{
			// The base text is set first. The four extra strings come from the "piece-info"
			// section, and only the two descriptions pass through `RewriteDescription`.
			base.InitializeText();
			JSONNode node = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
			m_HeaderModifyingExplanation.text = (string)node["piece-info"][m_Localization_ModifyingHeader];
			m_DescriptionModifyingExplanation.text = (string)node["piece-info"][m_Localization_ModifyingDescription];
			m_DescriptionModifyingExplanation.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(m_DescriptionModifyingExplanation.text);
			m_HeaderDefaultExplanation.text = (string)node["piece-info"][m_Localization_DefaultHeader];
			m_DescriptionDefaultExplanation.text = (string)node["piece-info"][m_Localization_DefaultDescription];
			m_DescriptionDefaultExplanation.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(m_DescriptionDefaultExplanation.text);
		}
		public override void ShowExplanation()
		{
			// Only showing checks `m_Used`; hiding always runs.
			if (m_Used) { return; }
			m_Explanation.DOKill();
			// The main panel grows over 0.3 s. The modifier panel grows from 0.6 s to 0.8 s, and
			// the default panel from 0.8 s to 1.0 s.
			m_Explanation.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCubic);
			m_Explanation_Modifier.DOKill();
			m_Explanation_Modifier.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetDelay(0.6f);
			m_Explanation_Default.DOKill();
			m_Explanation_Default.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetDelay(0.8f);
		}
		public override void HideExplanation()
		{
			// All three panels shrink together over 0.1 s. `DOKill` also cancels show tweens still
			// waiting on their delay, so a quick exit does not reopen a panel.
			m_Explanation.DOKill();
			m_Explanation.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InOutBack);
			m_Explanation_Modifier.DOKill();
			m_Explanation_Modifier.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InOutBack);
			m_Explanation_Default.DOKill();
			m_Explanation_Default.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InOutBack);
		}
	}
}
