/*
 * Runs a pachinko reward screen. On enable it resets input gates, slides the board in from a
 * hidden anchor and fades a mask away, and launching stays blocked until 1.1 s later. Initialize
 * shows either 2 or 3 reward tiles: it replays indices stored in run data when resuming, or draws
 * new random ones and stores them. After a launch the hit buttons appear five seconds later.
 * ShowReward hides the board behind the chosen tile, and Close slides everything out, sets the run
 * state to shop and saves. Gamepad buttons 5 and 4 step which compartment shows its info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
	public class CanvasPachinko : MonoBehaviour
	{
		[Header("REWARDS")]
		[SerializeField] private SO_Tiles[] m_Tiles;
		
		[Header("REFERENCES")]
		[SerializeField] private Canvas m_CanvasContainer = null;
		[SerializeField] private Image m_MaskImage = null;
		[SerializeField] private PachinkoBehaviour m_Pachinko = null;
		[SerializeField] private Transform m_PachinkoContainer = null;
		[SerializeField] private Transform m_VisiblePlace = null;
		[SerializeField] private Transform m_HiddenPlace = null;
		[SerializeField] private Transform m_ButtonLaunch = null;
		[SerializeField] private ChoiceBehaviourTile m_ChoiceBehaviourTile=null;
		[SerializeField] private CanvasGroup m_GroupReward=null;
		[SerializeField] private Transform m_Eye=null;

		[Header("PART")]
		[SerializeField] private GameObject m_2_Cells = null;
		[SerializeField] private GameObject m_Separator_2 = null;
		[SerializeField] private PachinkoComparmentBehaviour[] m_2_CellsCompartments = null;
		
		[SerializeField] private GameObject m_3_Cells = null;
		[SerializeField] private GameObject m_Separator_3 = null;
		[SerializeField] private PachinkoComparmentBehaviour[] m_3_CellsCompartments = null;
		
		
		[SerializeField] private bool m_RewardCaught = true;
		public bool RewardCaught { get => m_RewardCaught;  set => m_RewardCaught = value; }

		[Header("TEXT")]
		[SerializeField] private TMP_Text m_Launch = null;
		[SerializeField] private TMP_Text m_Hide = null;
		[SerializeField] private TMP_Text m_Take = null;
		[SerializeField] private TMP_Text m_Skip = null;

		[Header("JUICE")]
		[SerializeField] private LightBulbManager m_BulbManager_Left = null;
		[SerializeField] private LightBulbManager m_BulbManager_Right = null;
		[SerializeField] private ParticleSystem m_Particles = null;
		[SerializeField] private Transform m_ButtonLeft = null;
		[SerializeField] private Transform m_ButtonRight = null;

		/// <summary>
		/// PressLaunch needs m_CanLaunch true and this token false; the token stays set after one
		/// launch until the next OnEnable, so each appearance allows a single launch.
		/// </summary>
		[SerializeField] private bool m_LaunchToken = false;
		private bool m_CanLaunch=false;
		/// <summary>
		/// Either 2 or 3 selects which compartment set is used; any other value makes Initialize
		/// and ShowCompartmentInfo do nothing.
		/// </summary>
		private int m_avaliableTiles;
		/// <summary>
		/// -1 means no compartment shows its info, so the first CycleNextInformation goes to
		/// compartment 0.
		/// </summary>
		private int m_currentInfoIndex;
		
		// -----------------------
		
		private void Start()
		{
			SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += TryToTranslate;
		}

		private void OnDestroy()
		{
			if (SingletonMonoBehaviour<LocalizationManager>.Instance)
			{
				// Unsubscribes only if the localization singleton still exists, since it may
				// already be gone during teardown.
				SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= TryToTranslate;
			}
		}

		private void TryToTranslate()
		{
			if (!transform.gameObject.activeSelf)
			{
				// Inactive screens can skip the update because OnEnable calls Traduction again.
				return;
			}

			Traduction();
		}

		private void OnEnable()
		{
			m_CanLaunch = false;
			m_LaunchToken = false;
			
			// Pending scale tweens are killed before zeroing, so a running tween cannot re-grow
			// the hit buttons.
			m_ButtonLeft.DOKill();
			m_ButtonRight.DOKill();
			m_ButtonLeft.localScale = Vector3.zero;
			m_ButtonRight.localScale = Vector3.zero;
			
			m_currentInfoIndex = -1;
			
			Traduction();
			Appear();
			// Stopping before starting makes each bulb sequence restart from its beginning on
			// every enable.
			m_BulbManager_Right.StopSequence();
			m_BulbManager_Left.StopSequence();
			
			m_BulbManager_Right.StartSequence();
			m_BulbManager_Left.StartSequence();
		}
		
		private void Update()
		{
			if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
			{
				Player player = ReInput.players.GetPlayer(0);
				
				if (player.GetButtonDown(5))
				{
					CycleNextInformation();
				}

				if (player.GetButtonDown(4))
				{
					CyclePreviousInformation();
				}
			}
		}

		private void OnDisable()
		{
			DisablePachinko();
		}

		private void Traduction()
		{
			JSONNode json = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
			m_Launch.text = json["utils"]["launch"];
			m_Hide.text = json["hide"]["hide"];
			m_Take.text = json["choice"]["take"];
			m_Skip.text = json["piece-wheel"]["skip"];
		}

		// ------------------------
		private void Appear()
		{
			m_Eye.DOKill();
			m_Eye.localScale = Vector3.zero;
			m_RewardCaught = false;
			
			m_GroupReward.blocksRaycasts = false;
			m_GroupReward.alpha = 0f;
			m_GroupReward.interactable = false;
			m_GroupReward.gameObject.SetActive(false);

			// The board object stays inactive while the container slides in; EnablePachinko turns
			// it on when the 0.65 s move completes.
			DisablePachinko();
			
			m_ButtonLaunch.DOKill();
			m_ButtonLaunch.localScale = Vector3.zero;

			Vector3 localPosition = m_ButtonLaunch.transform.localPosition;
			// Forces the launch button onto the canvas plane before it scales in.
			localPosition.z = 0;
			m_ButtonLaunch.transform.localPosition = localPosition;

			m_MaskImage.DOKill();

			m_PachinkoContainer.DOKill();
			m_PachinkoContainer.transform.localPosition = m_HiddenPlace.localPosition;
			m_PachinkoContainer.DOLocalMove(m_VisiblePlace.localPosition, 0.65f).SetEase(Ease.OutBack).OnComplete(EnablePachinko);
			
			// A zero-length fade makes the mask opaque at once. It then fades out from 0.7 s to
			// 1.1 s and initializes the board, which was already activated at 0.65 s.
			m_MaskImage.DOFade(1f, 0f);
			m_MaskImage.DOFade(0f, 0.4f).SetDelay(0.7f).OnComplete(InitializePachinko);
			m_ButtonLaunch.DOScale(Vector3.one, 0.4f).SetDelay(1.1f).SetEase(Ease.OutBack);

			// Launch unlocks at 1.1 s, the same moment the launch button starts scaling in.
			StartCoroutine(CO_CanLaunch(1.1f));
			
			m_Eye.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack).SetDelay(2f);
		}

		private IEnumerator CO_CanLaunch(float offset)
		{
			yield return new WaitForSeconds(offset);
			m_CanLaunch = true;
		}
		
		private void InitializePachinko()
		{
			m_Pachinko.Initialize();
		}

		private void EnablePachinko()
		{
			m_Pachinko.gameObject.SetActive(true);
		}
		
		private void DisablePachinko()
		{
			// Guarded because OnDisable and Appear call this even when the board reference may be
			// missing or destroyed.
			if (m_Pachinko && m_Pachinko.gameObject)
			{
				m_Pachinko.gameObject.SetActive(false);
			}
		}
		
		// ---------

		public void Initialize(int tilesAvailable)
		{
			m_avaliableTiles = tilesAvailable;
			
			int index = 0;

			// Each compartment takes the next tile in order, so the active compartment array must
			// not be longer than tilesAvailable.
			SO_Tiles[] tiles = GetTiles(tilesAvailable);
			switch (tilesAvailable)
			{
				case 2:
					m_3_Cells.SetActive(false);
					m_Separator_3.SetActive(false);
					m_2_Cells.SetActive(true);
					m_Separator_2.SetActive(true);
					foreach (PachinkoComparmentBehaviour pachinkoComparmentBehaviour in m_2_CellsCompartments)
					{
						pachinkoComparmentBehaviour.Initialize(tiles[index]);
						index++;
					}

					break;
				case 3:
					m_3_Cells.SetActive(true);
					m_Separator_3.SetActive(true);
					m_2_Cells.SetActive(false);
					m_Separator_2.SetActive(false);
					foreach (PachinkoComparmentBehaviour pachinkoComparmentBehaviour in m_3_CellsCompartments)
					{
						pachinkoComparmentBehaviour.Initialize(tiles[index]);
						index++;
					}

					break;
			}
		}
		
		private SO_Tiles[] GetTiles(int tilesAvailable)
		{
			// Working on a copy keeps RemoveAt from touching the serialized array and prevents the
			// same tile from being picked twice.
			List<SO_Tiles> allTiles = new List<SO_Tiles>(m_Tiles);
			SO_Tiles[] returnTiles = new SO_Tiles[tilesAvailable];

			if (DataManager.Instance.Data.CurrentRunState == State.PACHINKO)
			{
				// Each stored index is relative to the list after earlier removals. With pool
				// A,B,C,D and stored [2,0], the first pick is C, leaving A,B,D, so the second pick
				// is A.
				for (int i = 0; i < DataManager.Instance.Data.Pachinko.Length; i++)
				{
					int indexTile = DataManager.Instance.Data.Pachinko[i];
					returnTiles[i] = allTiles[indexTile];
					allTiles.RemoveAt(indexTile);
				}
				return returnTiles;
			}

			// Each draw's index is stored as it is made, so a resume in the PACHINKO state
			// reproduces the same tiles in the same order.
			DataManager.Instance.Data.Pachinko = new int[tilesAvailable];
			
			for (int i = 0; i < tilesAvailable; i++)
			{
				int indexTile = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("PACHINKO", 0, allTiles.Count);
				returnTiles[i] = allTiles[indexTile];
				allTiles.RemoveAt(indexTile);
				DataManager.Instance.Data.Pachinko[i] = indexTile;
			}

			return returnTiles;
		}

		// ---

		public void Close()
		{
			// Input on the reward panel is cut at once. The mask covers the screen in 0.2 s, then
			// the board slides out over 0.65 s and GoBackToShop runs.
			m_GroupReward.blocksRaycasts = false;
			m_GroupReward.interactable = false;

			m_MaskImage.DOKill();
			m_MaskImage.DOFade(1f, 0.2f).OnComplete(DisablePachinko);

			m_PachinkoContainer.DOKill();
			m_PachinkoContainer.DOLocalMove(m_HiddenPlace.localPosition, 0.65f).SetEase(Ease.InBack).OnComplete(GoBackToShop).SetDelay(0.2f);
		}
		
		private void GoBackToShop()
		{
			SingletonMonoBehaviour<GameManager>.Instance.Shop();
			// Leaving the PACHINKO state before saving stops GetTiles from replaying these tiles
			// later.
			DataManager.Instance.Data.CurrentRunState = State.SHOP;
			SingletonMonoBehaviour<SaveManager>.Instance.SaveProgressionShop();
		}
		
		// --------
		public void ShowReward(SO_Tiles infos)
		{
			// Stops CO_CanLaunch and CO_MakeHitButtonAppear so no launch or hit buttons appear
			// over the reward. The choice appears at 0.3 s, the mask covers by 0.7 s, and at 0.7 s
			// the board is deactivated and starts sliding out.
			StopAllCoroutines();
			m_ButtonLeft.DOKill();
			m_ButtonRight.DOKill();
			m_ButtonLeft.localScale = Vector3.zero;
			m_ButtonRight.localScale = Vector3.zero;
			m_GroupReward.blocksRaycasts = true;
			m_GroupReward.interactable = true;
			m_GroupReward.gameObject.SetActive(true);
			m_ChoiceBehaviourTile.Initialize(infos);
			m_ChoiceBehaviourTile.Appear(0.3f);
			
			m_MaskImage.DOKill();
			m_MaskImage.DOFade(1f, 0.3f).SetDelay(0.4f);

			Invoke(nameof(HidePachinko), 0.7f);
			m_PachinkoContainer.DOKill();
			m_PachinkoContainer.DOLocalMove(m_HiddenPlace.localPosition, 0.65f)
				.SetEase(Ease.OutBack).SetDelay(0.7f);
		}

		public void HidePachinko()
		{
			DisablePachinko();
		}
		// --------
		
		public void PressLaunch()
		{
			if (!m_CanLaunch)
			{
				return;
			}
			
			if (m_LaunchToken)
			{
				return;
			}
			
			// Shake plus particles give feedback on the launch. Both gates are flipped here so
			// repeated presses do nothing.
			m_PachinkoContainer.DOShakePosition(0.4f, 10f, 100, 90);
			m_LaunchToken = true;
			m_CanLaunch = false;
			
			m_Particles.Play();
			
			m_Pachinko.PressButton();
			StartCoroutine(CO_MakeHitButtonAppear(5));
			// -1 matches no compartment, so every info panel is hidden while the ball is in play.
			ShowCompartmentInfo(-1);
		}

		private IEnumerator CO_MakeHitButtonAppear(float delay)
		{
			yield return new WaitForSeconds(delay);
			
			m_ButtonLeft.DOKill();
			m_ButtonRight.DOKill();
			
			m_ButtonLeft.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
			m_ButtonRight.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
		}

		public void HideEye()
		{
			m_Eye.DOKill();
			m_Eye.localScale = Vector3.zero;
		}
		
		public void HideUIForVisibility()
		{
			m_MaskImage.enabled = false;
			m_CanvasContainer.enabled = false;

			m_Pachinko.gameObject.SetActive(false);
		}
		
		public void ShowUIForVisibility()
		{
			m_MaskImage.enabled = true;
			m_CanvasContainer.enabled = true;

			m_Pachinko.gameObject.SetActive(true);
			// Reactivating the board is followed by Initialize, the same order Appear uses.
			m_Pachinko.Initialize();
		}

		public void HitLeft()
		{
			m_Pachinko.HitLeft();
			AudioManager.Play(AudioEvents.Cancel, false, UnityEngine.Random.Range(0.9f, 1.2f));
		}
		
		public void HitRight()
		{
			m_Pachinko.HitRight();
			AudioManager.Play(AudioEvents.Cancel, false, UnityEngine.Random.Range(0.9f, 1.2f));
		}

		public void CycleNextInformation()
		{
			// Clamped at the last compartment: with 3 tiles the index goes -1, 0, 1, 2 and then
			// stays.
			if (m_currentInfoIndex >= m_avaliableTiles - 1)
			{
				return;
			}
			
			m_currentInfoIndex++;
			ShowCompartmentInfo(m_currentInfoIndex);
		}

		public void CyclePreviousInformation()
		{
			// Stops at 0, so stepping back never returns to the hidden state of -1.
			if (m_currentInfoIndex < 1)
			{
				return;
			}
			
			m_currentInfoIndex--;
			ShowCompartmentInfo(m_currentInfoIndex);
		}

		public void CycleThroughInformation()
		{
			m_currentInfoIndex++;
			// Wraps only after passing m_avaliableTiles. With 3 tiles it goes 0, 1, 2, 3, 0, and
			// at 3 no compartment matches, so all info is hidden for that step.
			if (m_currentInfoIndex > m_avaliableTiles)
			{
				m_currentInfoIndex = 0;
			}
			
			ShowCompartmentInfo(m_currentInfoIndex);
		}

		private void ShowCompartmentInfo(int index)
		{
			// Shows only the compartment whose position equals index; -1 or an out-of-range value
			// hides them all.
			switch (m_avaliableTiles)
			{
				case 2:
					for (int i = 0; i < m_2_CellsCompartments.Length; i++)
					{
						m_2_CellsCompartments[i].SetInfoVisibility(i == index);
					}
					break;
				
				case 3:
					for (int i = 0; i < m_3_CellsCompartments.Length; i++)
					{
						m_3_CellsCompartments[i].SetInfoVisibility(i == index);
					}
					break;
			}
		}
	}
}
