/*
 * Drives one difficulty card on the difficulty-selection canvas. On enable it fills the localized
 * title and modifier lines with sprite tags, sets the lock state and completion check from the
 * saved maximum difficulty reached, and initializes its strain and bonus items. Controller
 * handlers created at Start step through those items' info panels as one combined list, strain
 * items first and then bonus items. A selection-change event, subscribed only while enabled,
 * closes every panel and turns info mode on only when this card's button becomes selected.
 */
using System;
using System.Collections.Generic;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
	public class DifficultyContainerBehaviour : MonoBehaviour
	{
		[SerializeField]
		private string m_Icon = "";
		[SerializeField]
		private string m_PreviousIcon = "";
		
		private CanvasDifficulty m_CanvasDifficulty;
		[SerializeField]
		private DIFFICULTY m_Difficulty;

		[SerializeField]
		private TMP_Text m_TextDifficulty;
		[SerializeField]
		private TMP_Text m_TextPreviousModifier;
		[SerializeField]
		private GameObject[] m_LockedItem;
		[SerializeField]
		private GameObject m_Check;
		[SerializeField]
		private Transform m_Button;

		[SerializeField]
		private StrainUnlockItem[] m_StrainItem;
		[SerializeField]
		private StrainBonusUnlockItem[] m_BonusItem;
		[SerializeField]
		private Strain[] m_Strains;
		[SerializeField]
		private StrainBonus[] m_Bonus;

		[SerializeField]
		private LightBulbManager m_LightBulbManager;

		[SerializeField]
		private CanvasGroup m_lockedCanvasGroup;

		/// <summary>
		/// Whether an info panel is currently open; the controller handlers and the selection event
		/// both read and reset it.
		/// </summary>
		private bool _inInfo;
		private int _totalItems;
		/// <summary>
		/// Position in the combined list of strain items followed by bonus items, whose length is
		/// fixed in AddControllerMappings.
		/// </summary>
		private int _currentIndex;

		private void Start()
		{
			// The parent canvas is looked up at Start and receives the chosen difficulty in Click.
			m_CanvasDifficulty = GetComponentInParent<CanvasDifficulty>();
			
			AddControllerMappings();
		}

		private void OnEnable()
		{
			var node = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["difficulty"];

			if (string.IsNullOrWhiteSpace(m_Icon))
			{
				m_Icon = GetIcon(m_Difficulty);
			}

			var text = (string) node["difficulty"];
			text = text.Replace("&", m_Icon);
			m_TextDifficulty.text = text;

			// Difficulties with value 2 or more show the previous difficulty's icon in the
			// modifier line. ROOK hides the line completely, and any other lower value, such as
			// PAWN, shows the localized "none" text.
			if ((int) m_Difficulty >= 2)
			{
				if (string.IsNullOrWhiteSpace(m_PreviousIcon))
				{
					// The icon comes from the difficulty whose value is one lower. It is only
					// computed when the field is blank, so an icon set in the inspector is kept.
					m_PreviousIcon = GetIcon(m_Difficulty - 1);
				}

				var text2 = (string) node["modifier"];
				text2 = text2.Replace("&", m_PreviousIcon);
				m_TextPreviousModifier.text = text2;
			}
			else if (m_Difficulty == DIFFICULTY.ROOK)
			{
				m_TextPreviousModifier.text = "";
				m_TextPreviousModifier.enabled = false;
			}
			else
			{
				m_TextPreviousModifier.text = (string) node["none"];
			}

			CheckIfLocked();
			CheckIfDone();
			InitializeStrain();
			// Subscribed on each enable and removed in OnDisable, so a disabled card ignores
			// selection changes.
			SubscribeToEvents();
		}

		private void OnDisable()
		{
			m_LightBulbManager.StopAllLights();
			m_LightBulbManager.StopSequence();
			UnsubscribeFromEvents();
		}

		private void InitializeStrain()
		{
			var go = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
			var counter = 0;
			// Items and data are paired by index, so m_Strains and m_Bonus need at least as many
			// entries as their item arrays or the indexing throws.
			foreach (var item in  m_StrainItem)
			{
				item.Initialize(m_Strains[counter], go);
				counter++;
			}

			counter = 0;
			foreach (var item in  m_BonusItem)
			{
				item.Initialize(m_Bonus[counter], go);
				counter++;
			}
		}

		private void CheckIfDone()
		{
			// The check shows when this difficulty's value is at most the saved maximum, for
			// example value 3 with a maximum of 3.
			m_Check.SetActive((int) m_Difficulty <= DataManager.Instance.Data.MaxDifficultyReached);
		}

		private void CheckIfLocked()
		{
			// A card is unlocked once the difficulty before it has been reached: with a maximum of
			// 2, values up to 3 are unlocked and 4 stays locked. Locking kills any running scale
			// tween before zeroing the scale, so a pending grow tween cannot bring the button
			// back.
			if ((int) (m_Difficulty - 1) <= (int) DataManager.Instance.Data.MaxDifficultyReached)
			{
				foreach (var item in m_LockedItem)
				{
					item.SetActive(false);
				}
				m_LightBulbManager.StartSequence();
				m_Button.DOScale(Vector3.one, 0.2f).SetDelay(0.2f);
				m_lockedCanvasGroup.interactable = true;
			}
			else
			{
				foreach (var item in m_LockedItem)
				{
					item.SetActive(true);
				}
				m_Button.DOKill();
				m_Button.localScale = Vector3.zero;
				m_lockedCanvasGroup.interactable = false;
			}
		}

		private string GetIcon(DIFFICULTY difficulty)
		{
			switch (difficulty)
			{
				case DIFFICULTY.PAWN:
					return " <sprite=5>";
				case DIFFICULTY.ROOK:
					return " <sprite=6>";
				case DIFFICULTY.KNIGHT:
					return " <sprite=7>";
				case DIFFICULTY.BISHOP:
					return " <sprite=8>";
				case DIFFICULTY.QUEEN:
					return " <sprite=10>";
				case DIFFICULTY.KING:
					return " <sprite=9>";
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public void Click()
		{
			m_CanvasDifficulty.Go(m_Difficulty);
		}

		private void AddControllerMappings()
		{
			//Add controller mapping for StrainUnlockItem and StrainBonusUnlockItem
			_totalItems = m_StrainItem.Length + m_BonusItem.Length;
			// A child object hosts three handlers that map action ids 4, 5 and 13 to Previous,
			// Next and ToggleInfo, each gated on m_Button through SetRequirements.
			var actionHandlerGameObject = new GameObject("ControllerMappings")
			{
				transform = {
					parent = transform, 
					localPosition = Vector3.zero, 
					localRotation = Quaternion.identity, 
					localScale = Vector3.one
				}
			};
			
			var previous = actionHandlerGameObject.AddComponent<RewiredActionHandler>();
			previous.SetRequirements(4, PressBehaviour.PRESSED_AND_HELD, 
				new List<GameObject>{ m_Button.gameObject });
			previous.OnActionTriggered.AddListener(Previous);
			
			var next = actionHandlerGameObject.AddComponent<RewiredActionHandler>();
			next.SetRequirements(5, PressBehaviour.PRESSED_AND_HELD, 
				new List<GameObject>{ m_Button.gameObject });
			next.OnActionTriggered.AddListener(Next);

			var toggle = actionHandlerGameObject.AddComponent<RewiredActionHandler>();
			toggle.SetRequirements(13, PressBehaviour.PRESSED_AND_HELD, 
				new List<GameObject>{ m_Button.gameObject });
			toggle.OnActionTriggered.AddListener(ToggleInfo);
		}
		private void SubscribeToEvents()
		{
			SelectableChangeManager.OnSelectionChanged += OnSelectionChanged;
		}
		private void UnsubscribeFromEvents()
		{
			SelectableChangeManager.OnSelectionChanged -= OnSelectionChanged;
		}

		public void ToggleInfo()
		{
			//If already in info, check for next
			if (_inInfo)
			{
				Next();
				return;
			}
			// Reached only when no panel is open, so this turns info mode on. With no items it
			// stays on, but nothing is shown.
			_inInfo = !_inInfo;
			if (_totalItems == 0) return;

			if (_inInfo)
			{
				_currentIndex = 0;
				ShowInfo();
			}
			else
			{
				HideAllInfos();
			}
		}

		public void ShowInfo(int index = 0)
		{
			// Hides the item at the old index before showing the new one. ToggleInfo relies on the
			// default index 0.
			SetInfoActive(_currentIndex, false);
			
			_currentIndex = index;
			//open current
			SetInfoActive(_currentIndex, true);
		}

		public void HideAllInfos()
		{
			foreach (var item in m_StrainItem)
			{
				item.Hide();
			}
			foreach (var item in m_BonusItem)
			{
				item.Hide();
			}
			
			_inInfo = false;
			// Clears the static flag that the selection handler sets when this card's button is
			// focused.
			InInfoCondition.SetInInfo(false);
		}
		private void Next()
		{
			CycleInfo(1);
		}
		private void Previous()
		{
			CycleInfo(-1);
		}
		private void CycleInfo(int direction)
		{
			if (!_inInfo) return;
			if (_totalItems == 0) return;

			// Wraps at both ends: with 3 items, Next from index 2 goes to 0 and Previous from 0
			// goes to 2.
			var next = _currentIndex + direction;
			if (next >= _totalItems) next = 0;
			if (next < 0) next = _totalItems - 1;
			ShowInfo(next);
		}

		private void SetInfoActive(int index, bool isActive)
		{
			// Indices past the strain items map into the bonus items. With 2 strain and 3 bonus
			// items, index 3 becomes bonus item 1, and an index beyond both arrays does nothing.
			if (index >= m_StrainItem.Length)
			{
				index -= m_StrainItem.Length;
				if (index >= m_BonusItem.Length) return;
				
				if (isActive)
					m_BonusItem[index].Show();
				else
					m_BonusItem[index].Hide();
			}
			else
			{
				if (isActive)
					m_StrainItem[index].Show();
				else
					m_StrainItem[index].Hide();
			}
		}

		void OnSelectionChanged(GameObject obj)
		{
			// Any selection change closes all panels. Only when this card's button is the new
			// selection does it set the info flag (when it has items) and refresh the glyph
			// display.
			HideAllInfos();
			if (obj != m_Button.gameObject) return;
			if (_totalItems > 0)
			{
				InInfoCondition.SetInInfo(true);
			}
			SingletonMonoBehaviour<GlyphDisplay>.Instance.Refresh();
		}
	}
}
