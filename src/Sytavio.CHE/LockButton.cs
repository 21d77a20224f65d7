/*
 * Toggles the lock on a shop card and stores the lock in `ChessDataManager` under the card's
 * sibling index. Indices 0 and 1 map to the `ShopLockedGambit` entries, and 2 and 3 map to the
 * `ShopLockedPiece` entries. `Initialize` must run first, to set the stored name and the index.
 * `Use` flips the state, spawns floating text and swaps the visuals; `ErasePin` clears the stored
 * entry when the card is bought. Every write calls
 * `CurrentSelectionLockedCondition.ReevaluateState`.
 */
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Core;
using Sytavio.Widgets;

namespace Sytavio.CHE
{
	public class LockButton : MonoBehaviour
	{
		[SerializeField] private Transform m_Parent;
		[SerializeField] private Sprite m_Locked;
		[SerializeField] private Sprite m_Unlocked;
		[SerializeField] private Color m_ImageLockedColor = UnityEngine.Color.white;
		[SerializeField] private Color m_ShadowLockedColor = UnityEngine.Color.white;
		[SerializeField] private Color m_ImageUnlockedColor = UnityEngine.Color.white;
		[SerializeField] private Color m_ShadowUnlockedColor = UnityEngine.Color.white;
		[SerializeField] private Image m_LockIcon;
		[SerializeField] private Shadow m_Shadow;
		[SerializeField] private Image m_BackgroundImage;
		/// <summary>
		/// Holds the lock state. `Initialize` sets it only when `locked` is true; otherwise the
		/// value stays as it is.
		/// </summary>
		[SerializeField] private bool m_Used = false;
		[SerializeField] private FloatingTextSpawner m_Spawner;
		private int m_Index;
		private string m_TokenName = "";

		public void Initialize(string name, bool locked)
		{
			// Before the tutorial is done, the button destroys itself and nothing is initialized.
			if (!SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialDonePlaytest)
			{
				Destroy(gameObject);
				return;
			}
			m_TokenName = name;
			// The parent's position among its siblings selects the save slot in `Register` and
			// `Unregister`.
			m_Index = m_Parent.GetSiblingIndex();
			if (!locked) { return; }
			m_Used = true;
			m_LockIcon.sprite = m_Locked;
			m_BackgroundImage.color = m_ImageLockedColor;
			m_Shadow.effectColor = m_ShadowLockedColor;
		}
		public void Use()
		{
			// A right mouse release does nothing unless the gamepad scheme is active, so a right
			// click with the mouse leaves the lock unchanged.
			if (Input.GetMouseButtonUp(1) && ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad) { return; }
			m_Used = !m_Used;
			if (m_Used)
			{
				m_Spawner.Spawn(SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["shop"]["lock"]);
				m_LockIcon.sprite = m_Locked;
				m_BackgroundImage.color = m_ImageLockedColor;
				m_Shadow.effectColor = m_ShadowLockedColor;
				Register();
			}
			else
			{
				m_Spawner.Spawn(SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["shop"]["unlock"]);
				m_LockIcon.sprite = m_Unlocked;
				m_BackgroundImage.color = m_ImageUnlockedColor;
				m_Shadow.effectColor = m_ShadowUnlockedColor;
				Unregister();
			}
		}
		private void Register()
		{
			// An index outside 0 to 3 stores nothing, but the condition is still re-evaluated.
			switch (m_Index)
			{
				case 0: SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedGambit[0] = m_TokenName; break;
				case 1: SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedGambit[1] = m_TokenName; break;
				case 2: SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedPiece[0] = m_TokenName; break;
				case 3: SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedPiece[1] = m_TokenName; break;
				default: break;
			}
			CurrentSelectionLockedCondition.ReevaluateState();
		}
		private void Unregister()
		{
			switch (m_Index)
			{
				case 0: SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedGambit[0] = string.Empty; break;
				case 1: SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedGambit[1] = string.Empty; break;
				case 2:
					// Slot 2 clears piece entry 0, unless that entry is already empty, in which
					// case it clears entry 1. For example, entries ["", "rook"] become ["", ""].
					int index = 0;
					if (string.IsNullOrEmpty(SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedPiece[0]))
					{
						index = 1;
					}
					SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedPiece[index] = string.Empty;
					break;
				case 3: SingletonMonoBehaviour<ChessDataManager>.Instance.ShopLockedPiece[1] = string.Empty; break;
				default: break;
			}
			CurrentSelectionLockedCondition.ReevaluateState();
		}
		public void ErasePin()
		{
			Unregister();
		}
	}
}
