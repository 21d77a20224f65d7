/*
 * Drives a scripted first chess tutorial as a numbered sequence of steps, where Index selects the
 * sentence, highlights, board tiles and listeners for each step. Next advances Index. Steps that
 * wait for play hide the next button and subscribe to game events instead, namely the enemy move,
 * a capture, the promotion choice and state changes. When one of those events fires, the handler
 * clears m_Clicked, sometimes forces Index, and calls Next. Update blinks outlines on the pieces
 * relevant to the current step, and OnIndexChanged moves focus per step. The tutorial ends on a
 * win or when Index runs past the sentences.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
	public class TutorialStepBehaviour : BaseTutorialBehaviourStep
	{
		/// <summary>
		/// Filled once by RegisterPieces after the appear delay: BLACK pieces go to m_EnemyPieces,
		/// every other colour to m_PlayerPieces.
		/// </summary>
		private List<BasePieceBehaviour> m_PlayerPieces = new List<BasePieceBehaviour>();
		private List<BasePieceBehaviour> m_EnemyPieces = new List<BasePieceBehaviour>();
		/// <summary>
		/// Shared blink timer for every highlighted step; it is reset to zero at each 0.5 s toggle.
		/// </summary>
		private float m_Counter = 0f;
		/// <summary>
		/// Toggle state used for enemy, player and single-piece blinking alike, despite its name.
		/// </summary>
		private bool m_EnemyHighlightState = false;

		private TileBehaviour m_NextTutorialTile;
		/// <summary>
		/// Set by CO_ChooseNextTutorialPiece to the tile on the other side from the chosen pawn,
		/// then used as the target from step 13.
		/// </summary>
		private TileBehaviour m_QueenCapture;
		/// <summary>
		/// Only tiles added by ShowPromotionTiles, so HidePromotionTiles touches exactly those.
		/// </summary>
		private List<TileBehaviour> m_PromotionTiles = new List<TileBehaviour>();

		/// <summary>
		/// Everything starts at scale zero so CO_Appear can tween it in. The Go and Wait buttons
		/// are hidden and disabled here until step 4 brings Go back.
		/// </summary>
		protected override void Start()
		{
			m_Icon.localScale = Vector3.zero;
			m_Container.localScale = Vector3.zero;
			m_NextButton.localScale = Vector3.zero;

			// The 8 s delay also postpones RegisterPieces, so the piece lists are empty until
			// then.
			StartCoroutine(CO_Appear(8f));

			TutorialManager.Instance.CanvasTutorial.GetComponent<Canvas>().sortingOrder = 32764;

			GameManager.Instance.onStateChanged += Behave;

			TutorialManager.Instance.GoButton.localScale = Vector3.zero;
			TutorialManager.Instance.GoButton.GetComponentInChildren<Selectable>().interactable = false;
			TutorialManager.Instance.WaitButton.localScale = Vector3.zero;
			TutorialManager.Instance.WaitButton.GetComponentInChildren<Selectable>().interactable = false;

			TutorialManager.Instance.CrumbleUI.localScale = Vector3.zero;
		}

		/// <summary>
		/// Each unsubscribe is guarded by the singleton's Unity bool check, so teardown does not
		/// throw when a manager is destroyed first.
		/// </summary>
		private void OnDestroy()
		{
			if (GameManager.Instance)
				GameManager.Instance.onStateChanged -= Behave;

			if (PromotionManager.Instance)
				PromotionManager.Instance.PromotePlayerInto -= ChangeSentenceToPromotionIssue;

			if (SelectionManager.Instance)
				SelectionManager.Instance.OnCapture -= Capture;

			if (EnemyManager.Instance)
				EnemyManager.Instance.OnPlay -= Move;

			if (GamePadSelectionManager.Instance)
				GamePadSelectionManager.Instance.UnFocus();
		}
		#region Tutorial Behaviour
		// LIE TOUT LES BEHAVIOURS DU TUTO (coup de la part de l'IA etc)
		private void Behave(State state)
		{
			if (state == State.MENU)
			{
				Destroy(gameObject);
				return;
			}

			// Leaving board placement or promotion into play advances one step; m_Clicked is
			// cleared because Next ignores calls while it is set.
			if (state == State.INGAME && (GameManager.Instance.PreviousState == State.BOARD_PLACEMENT || GameManager.Instance.PreviousState == State.PROMOTION))
			{
				m_Clicked = false;
				Next();
			}
			else if (state == State.PROMOTION)
			{
				HidePromotionTiles();
				// Forcing 11 means Next lands on step 12 whatever step was reached before
				// promotion started.
				Index = 11;
				transform.DOLocalMove(TutorialManager.Instance.PromotionPlace.localPosition, 0.5f);
				m_Clicked = false;
				Next();
			}
			else if (state == State.WIN)
			{
				// A win after part 1 is already recorded does nothing, so the end runs only once.
				if (ChessDataManager.Instance.TutorialPart1Done)
					return;

				EndTutorial_Step1();
			}
		}
		#endregion

		#region Appearance 
		/// <summary>
		/// Tweens the panel in after the delay; the sentence and next button appear only after a
		/// further second.
		/// </summary>
		private IEnumerator CO_Appear(float delay)
		{
			yield return new WaitForSeconds(delay);
			RegisterPieces();

			transform.localRotation = Quaternion.Euler(0f, 0f, 20f);

			transform.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
			m_Icon.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutBack);
			m_GodRay.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutBack).SetDelay(0.5f);
			m_Halo.DOFade(0.8f, 0.65f).SetEase(Ease.OutBack).SetDelay(0.5f);
			yield return new WaitForSeconds(1f);
			m_Container.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);

			ShowSentence();
			ShowNextButton();
		}
		#endregion

		#region Behaviour callbacks
		/// <summary>
		/// Every 0.5 s the outline toggles: enemy pieces at step 1, all player pieces at step 2,
		/// and only m_CurrentPiece at steps 7, 8, 11 and 15.
		/// </summary>
		protected override void Update()
		{
			base.Update();
			if (Index == 1)
			{
				m_Counter += Time.deltaTime;
				if (m_Counter >= 0.5f)
				{
					m_Counter = 0f;
					m_EnemyHighlightState = !m_EnemyHighlightState;
					if (m_EnemyHighlightState)
						HighlightEnemyPieces();
					else
						StopHighlightEnemyPieces();
				}
			}
			else if (Index == 2)
			{
				m_Counter += Time.deltaTime;
				if (m_Counter >= 0.5f)
				{
					m_Counter = 0f;
					m_EnemyHighlightState = !m_EnemyHighlightState;
					if (m_EnemyHighlightState)
						HighlightPlayerPieces();
					else
						StopHighlightPlayerPieces();
				}
			}
			else if (Index == 7 || Index == 8 || Index == 11 || Index == 15)
			{
				m_Counter += Time.deltaTime;
				if (m_Counter >= 0.5f)
				{
					m_Counter = 0f;
					m_EnemyHighlightState = !m_EnemyHighlightState;
					if (m_EnemyHighlightState)
						HighlightPlayerPiece();
					else
						StopHighlightPlayerPiece();
				}
			}
		}

		/// <summary>
		/// m_Clicked blocks repeated calls until an event handler or Behave clears it. Per-step
		/// setup runs after the increment, so each branch prepares the step just entered.
		/// </summary>
		public void Next()
		{
			if (m_Clicked)
				return;

			m_Clicked = true;
			HideNextButton();
			Index++;

			if (Index == 2)
				StopHighlightEnemyPieces();
			else if (Index == 3)
			{
				TutorialManager.Instance.CanvasPreparation.ShowProgression(0f);
				TutorialManager.Instance.CanvasPreparation.ShowArrow();
			}
			else if (Index == 4)
			{
				TutorialManager.Instance.CanvasPreparation.HideArrow();
				StopHighlightPlayerPieces();
				// Go becomes clickable only after its 2 s delayed scale-in completes.
				TutorialManager.Instance.GoButton.DOScale(Vector3.one, 0.35f).SetDelay(2f).SetEase(Ease.OutBack).onComplete += () =>
				{
					TutorialManager.Instance.GoButton.GetComponentInChildren<Selectable>().interactable = true;
				};
			}
			else if (Index == 5)
			{
				EnemyManager.Instance.OnPlay += Move;
				// Step 5 arms Move, so the enemy's play jumps the tutorial to step 8.
				m_TutorialTile = BoardManager.Instance.Board[2, 2];
				m_TutorialTile.IsTutorial = true;
			}
			else if (Index == 7)
			{
				m_TutorialTile.Tutorialize();
			}
			else if (Index == 8)
			{
				SelectionManager.Instance.OnCapture += Capture;
				m_TutorialTile.Untutorialize();
				// The 0.4 s wait lets the capture resolve before the board is read to pick the
				// pawn's side.
				StartCoroutine(CO_ChooseNextTutorialPiece(0.4f));
			}
			else if (Index == 9)
			{
				StopHighlightPlayerPiece();
				m_TutorialTile.Untutorialize();
				// The promotion steps work on the tile picked by CO_ChooseNextTutorialPiece.
				m_TutorialTile = m_NextTutorialTile;
				m_TutorialTile.IsTutorial = true;
			}
			else if (Index == 10)
			{
				ShowPromotionTiles();
			}
			else if (Index == 11)
			{
				HidePromotionTiles();
				if (m_TutorialTile)
					m_TutorialTile.Tutorialize();
			}
			else if (Index == 12)
			{
				StopHighlightPlayerPiece();
				// From here, promoting into anything other than a queen swaps in the disobey
				// sentence.
				PromotionManager.Instance.PromotePlayerInto += ChangeSentenceToPromotionIssue;
			}
			else if (Index == 13)
			{
				m_TutorialTile.Untutorialize();
				transform.DOLocalMove(Vector3.zero, 0.5f);
				// After promotion the highlighted piece becomes the queen that now exists on the
				// board.
				m_CurrentPiece = FindObjectOfType<QueenPieceBehaviour>();
				m_TutorialTile = m_QueenCapture;
				m_TutorialTile.IsTutorial = true;
			}
			else if (Index == 15)
			{
				SelectionManager.Instance.OnCapture += Capture;
				m_CurrentPiece = FindObjectOfType<QueenPieceBehaviour>();
				m_TutorialTile.IsTutorial = true;
				m_TutorialTile.Tutorialize();
			}

			// Running past the last sentence ends the tutorial before any sentence or button is
			// shown.
			if (Index >= m_Sentences.Length)
			{
				EndTutorial_Step1();
				return;
			}

			// These are the steps that wait for a game event rather than a click, so no next
			// button appears.
			if (Index != 4 && Index != 7 && Index != 8 && Index != 11 && Index != 12 && Index != 15)
				ShowNextButton();

			ShowSentence();
		}

		/// <summary>
		/// Repeats the same step filter so base calls, such as the one in CO_Appear, cannot show
		/// the button on event-driven steps.
		/// </summary>
		protected override void ShowNextButton()
		{
			if (Index != 4 && Index != 7 && Index != 8 && Index != 11 && Index != 12 && Index != 15)
				base.ShowNextButton();
		}

		protected override void ShowNextButtonInstant()
		{
			if (Index != 4 && Index != 7 && Index != 8 && Index != 11 && Index != 12 && Index != 15)
				base.ShowNextButtonInstant();
		}
		#endregion

		// TUTORIAL PIECES CALLBACKS FUNCTIONS
		#region Tutorial Flow Helpers
		// GLOBAL (TUTORIAL)
		private IEnumerator CO_ChooseNextTutorialPiece(float delay)
		{
			yield return new WaitForSeconds(delay);
			// If [1,1] still holds a piece, the left side is used: tutorial tile [1,1], next
			// [0,1], queen target [2,3]. Otherwise the mirrored column 3 tiles are used with
			// [2,1].
			if (BoardManager.Instance.Board[1, 1].Piece != null)
			{
				m_TutorialTile = BoardManager.Instance.Board[1, 1];
				m_NextTutorialTile = BoardManager.Instance.Board[0, 1];
				m_QueenCapture = BoardManager.Instance.Board[2, 3];
			}
			else
			{
				m_TutorialTile = BoardManager.Instance.Board[1, 3];
				m_NextTutorialTile = BoardManager.Instance.Board[0, 3];
				m_QueenCapture = BoardManager.Instance.Board[2, 1];
			}

			m_TutorialTile.IsTutorial = true;
			m_TutorialTile.Tutorialize();
		}
		#endregion

		#region Promotion
		private void ShowPromotionTiles()
		{
			TileBehaviour[] tiles = GameObject.FindObjectsOfType<TileBehaviour>();
			foreach (TileBehaviour tile in tiles)
			{
				// Only end tiles that promote WHITE pieces are marked.
				if (tile.IsEnd && tile.PromoteColor == PieceColor.WHITE)
				{
					tile.TileVisual.ShowTutorialPromotion();
					m_PromotionTiles.Add(tile);
				}
			}
		}

		private void HidePromotionTiles()
		{
			foreach (TileBehaviour tile in m_PromotionTiles)
				tile.TileVisual.HideTutorialPromotion();
		}
		#endregion

		#region Tutorial End 
		private void EndTutorial_Step1()
		{
			StopHighlightPlayerPiece();
			m_CurrentPiece = null;

			m_TutorialTile.Untutorialize();
			m_TutorialTile = null;

			Hide();
			ChessDataManager.Instance.TutorialPart1Done = true;
		}
		#endregion

		#region Sentences Callbacks
		/// <summary>
		/// A queen choice keeps the current sentence. Any other type replays the container with a
		/// punch and a tilt of plus or minus 6 degrees, then rebuilds the layout for the new text.
		/// </summary>
		private void ChangeSentenceToPromotionIssue(PieceType pieceType)
		{
			if (pieceType == PieceType.QUEEN)
				return;

			m_Container.DOKill();
			m_Container.localScale = Vector3.one;
			m_Container.DOPunchScale(Vector3.one * 0.25f, 0.25f, 10, 1f).SetEase(Ease.OutBack);
			// Random.Range on ints excludes the max, so 0 gives +6 degrees and 1 gives −6.
			int randomLeftOrRight = Random.Range(0, 2);
			int coef = -1;

			if (randomLeftOrRight == 0)
				coef = 1;

			m_Container.localRotation = Quaternion.Euler(0f, 0, 6 * coef);
			m_Container.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
			m_Text.text = LocalizationManager.Instance.RewriteDescription((string)LocalizationManager.Instance.GetTraduction()["tutorial"]["wave-1-step-4-disobey"]);
			RebuildLayout();
		}
		#endregion

		#region EVENT REGISTER AND SHORTS
		/// <summary>
		/// Sets 7 so that Next's increment lands on step 8. It unsubscribes after the call so the
		/// handler runs once per subscription.
		/// </summary>
		private void Move()
		{
			m_Clicked = false;
			Index = 7;
			Next();
			EnemyManager.Instance.OnPlay -= Move;
		}

		/// <summary>
		/// The capture arguments are unused; any capture advances one step and the handler
		/// detaches, so step 8 and step 15 each re-subscribe it.
		/// </summary>
		private void Capture(BasePieceBehaviour _, BasePieceBehaviour __, TileBehaviour ___)
		{
			m_Clicked = false;
			Next();
			SelectionManager.Instance.OnCapture -= Capture;
		}

		private void HighlightEnemyPieces()
		{
			foreach (BasePieceBehaviour piece in m_EnemyPieces)
				piece.GetComponent<OutlineOnPiece>().ShowOutline();
		}

		private void StopHighlightEnemyPieces()
		{
			foreach (BasePieceBehaviour piece in m_EnemyPieces)
				piece.GetComponent<OutlineOnPiece>().HideOutline(null);
		}

		private void HighlightPlayerPieces()
		{
			foreach (BasePieceBehaviour piece in m_PlayerPieces)
				piece.GetComponent<OutlineOnPiece>().ShowOutline();
		}

		private void StopHighlightPlayerPieces()
		{
			foreach (BasePieceBehaviour piece in m_PlayerPieces)
				piece.GetComponent<OutlineOnPiece>().HideOutline(null);
		}

		/// <summary>
		/// Null is allowed because m_CurrentPiece is cleared at the end and may never be set.
		/// </summary>
		private void HighlightPlayerPiece()
		{
			if (m_CurrentPiece == null)
				return;

			m_CurrentPiece.GetComponent<OutlineOnPiece>().ShowOutline();
		}

		private void StopHighlightPlayerPiece()
		{
			if (m_CurrentPiece == null)
				return;

			m_CurrentPiece.GetComponent<OutlineOnPiece>().HideOutline(null);
		}
		#endregion

		#region UTILS
		/// <summary>
		/// Keeps the player piece with the greatest world y above −2 as m_CurrentPiece. For pieces
		/// at y −1, 0.5 and 0.2 it keeps 0.5. If none is above −2, m_CurrentPiece is left as it
		/// was.
		/// </summary>
		private void RegisterPieces()
		{
			BasePieceBehaviour[] pieces = FindObjectsByType<BasePieceBehaviour>(FindObjectsSortMode.None);
			foreach (BasePieceBehaviour piece in pieces)
			{
				if (piece.PieceColor == PieceColor.BLACK)
					m_EnemyPieces.Add(piece);
				else
					m_PlayerPieces.Add(piece);
			}


			float currentY = -2f;
			// Get the frontmost 
			foreach (BasePieceBehaviour piece in m_PlayerPieces)
			{
				if (piece.transform.position.y > currentY)
				{
					m_CurrentPiece = piece;
					currentY = piece.transform.position.y;
				}
			}
		}
		#endregion

		/// <summary>
		/// Calls FocusTutorial at steps 0, 5, 9 and 13, runs IE_FocusPlacementGo at 4, and runs
		/// IE_FocusBoard on GetFrontmostPiece of a pawn at 7 and 11 and of a queen at 15.
		/// </summary>
		protected override void OnIndexChanged()
		{
			if (Index == 0)
				FocusTutorial();

			if (Index == 4)
				StartCoroutine(IE_FocusPlacementGo());

			if (Index == 5)
				FocusTutorial();

			if (Index == 7)
				StartCoroutine(IE_FocusBoard(GetFrontmostPiece(PieceType.PAWN)));

			if (Index == 9)
				FocusTutorial();

			if (Index == 11)
				StartCoroutine(IE_FocusBoard(GetFrontmostPiece(PieceType.PAWN)));

			if (Index == 13)
				FocusTutorial();

			if (Index == 15)
				StartCoroutine(IE_FocusBoard(GetFrontmostPiece(PieceType.QUEEN)));
		}
	}
}
