/*
 * Keeps the scene ambiance matched to the boss's current mask color. The boss's OnSwitchMask event
 * and the two context-menu commands all go through UseMaskByColor, which stores the color and
 * passes it to AmbianceManager.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class MaskManager : MonoBehaviour
	{
		private MASK_COLOR m_CurrentMaskColor;

		private MaskBossBehaviour m_Boss;

		#region Mode forcage

		[ContextMenu("WHITE MASK")]
		public void UseWhiteMask()
		{
			UseMaskByColor(MASK_COLOR.WHITE);
		}

		[ContextMenu("BLACK MASK")]
		public void UseBlackMask()
		{
			UseMaskByColor(MASK_COLOR.BLACK);
		}

		#endregion

		#region Setup

		// Start is called before the first frame update
		private void Start()
		{
			m_Boss = GetComponent<MaskBossBehaviour>();
			m_Boss.OnSwitchMask += UseMaskByColor;
		}

		private void OnDestroy()
		{
			// m_Boss is still null if the object is destroyed before Start has run.
			if (m_Boss != null)
				m_Boss.OnSwitchMask -= UseMaskByColor;
		}

		#endregion

		#region Manage masks

		private void UseMaskByColor(MASK_COLOR color)
		{
			m_CurrentMaskColor = color;

			AmbianceManager.Instance.ChangeAmbiance(m_CurrentMaskColor);
		}

		#endregion
	}
}
