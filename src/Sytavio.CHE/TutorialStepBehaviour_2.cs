/*
 * Drives one tutorial step on the chess board, advancing a sentence index either from the Next
 * button or from game events. Start marks the first tutorial part done, hides the Go, Wait and
 * crumble controls, subscribes to game state changes and reveals the dialogue after 6.5 s. At
 * index 1 Update pulses the player pieces and shows the Go button only while the chosen tile holds
 * a piece; entering the game from board placement moves on to index 2. From index 2 an enemy turn
 * pushes the step forward. Past the last sentence it restores the hidden controls, saves
 * progression and closes the tutorial canvas.
 */
namespace Sytavio.CHE
{
    using System.Collections;
    using System.Collections.Generic;
    using Sytavio.Core;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialStepBehaviour_2 : BaseTutorialBehaviourStep
    {
        #region Fields

        /// <summary>
        /// Filled by RegisterPieces and split by colour: black pieces go to the enemy list, and
        /// every other colour counts as a player piece.
        /// </summary>
        private List<BasePieceBehaviour> m_PlayerPieces = new List<BasePieceBehaviour>();
        private List<BasePieceBehaviour> m_EnemyPieces = new List<BasePieceBehaviour>();

        /// <summary>
        /// Seconds gathered toward the next 0.5 s outline toggle while Index is 1.
        /// </summary>
        private float m_Counter;
        /// <summary>
        /// Remembers whether the Go button was last shown, so Update tweens it only when tile
        /// occupancy changes, not every frame.
        /// </summary>
        private bool m_GoButtonVisible;
        /// <summary>
        /// Flipped every 0.5 s at Index 1. Despite its name, it switches the outlines of the player
        /// pieces.
        /// </summary>
        private bool m_EnemyHighlightState;

        #endregion

        #region Event Methods

        protected override void Start()
        {
            SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialPart1Done = true;

            m_Icon.localScale = Vector3.zero;
            m_Container.localScale = Vector3.zero;
            m_NextButton.localScale = Vector3.zero;
            // Piece registration and the dialogue both wait 6.5 s inside CO_Appear.
            StartCoroutine(CO_Appear(6.5f));

            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            // Go and Wait are hidden and made non-interactable here. Update later reveals Go at
            // index 1, and Hide brings back Wait and the crumble UI at the end.
            SingletonMonoBehaviour<TutorialManager>.Instance.GoButton.localScale = Vector3.zero;
            SingletonMonoBehaviour<TutorialManager>.Instance.GoButton.GetComponentInChildren<Selectable>().interactable = false;
            SingletonMonoBehaviour<TutorialManager>.Instance.WaitButton.localScale = Vector3.zero;
            SingletonMonoBehaviour<TutorialManager>.Instance.WaitButton.GetComponentInChildren<Selectable>().interactable = false;
            SingletonMonoBehaviour<TutorialManager>.Instance.CrumbleUI.localScale = Vector3.zero;

            SingletonMonoBehaviour<GamePadSelectionManager>.Instance.UnFocus();
        }

        private void OnDestroy()
        {
            // Each handler is removed only while its manager instance exists. Removing TurnSkipped
            // is harmless even if index 2 was never reached and it was never added.
            if(SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            if(SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnEnemyTurn -= TurnSkipped;
            }
        }

        private void Behave(State state)
        {
            // Returning to the menu fades the background out and destroys this step, which
            // unsubscribes through OnDestroy.
            if(state == State.MENU)
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOKill();
                SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOFade(0, .4f);
                Destroy(gameObject);
                return;
            }
            else if(state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                // Entering the game straight from board placement counts as finishing the
                // placement step. m_Clicked is cleared so Next runs even though no button was
                // clicked.
                m_Clicked = false;
                Next();
            }
        }
        private IEnumerator CO_Appear(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Pieces are registered only now, after the delay, so the lists hold whatever is on
            // the board at that moment.
            RegisterPieces();
            transform.localRotation = Quaternion.Euler(0, 0, 20);
            // The panel rotates in from 20 degrees while the icon grows, with the god ray and halo
            // following 0.5 s later. After one more second the text container, sentence and Next
            // button appear.
            transform.DOLocalRotate(Vector3.zero, .65f).SetEase(Ease.OutBack);
            m_Icon.DOScale(Vector3.one, .65f).SetEase(Ease.OutBack);
            m_GodRay.DOScale(Vector3.one, .65f).SetEase(Ease.OutBack).SetDelay(.5f);
            m_Halo.DOFade(.8f, .65f).SetEase(Ease.OutBack).SetDelay(.5f);
            yield return new WaitForSeconds(1);

            m_Container.DOScale(Vector3.one, .2f).SetEase(Ease.OutSine);
            ShowSentence();
            ShowNextButton();
        }

        protected override void Update()
        {
            base.Update();
            if(Index == 1)
            {
                m_Counter += Time.deltaTime;
                // Example: at 60 fps the counter passes 0.5 after about 30 frames, resets to 0 and
                // flips the state. The player pieces therefore blink on and off every half second.
                if(m_Counter >= .5f)
                {
                    m_Counter = 0;
                    m_EnemyHighlightState = !m_EnemyHighlightState;
                    if(m_EnemyHighlightState)
                    {
                        HighlightPlayerPieces();
                    }
                    else
                    {
                        StopHighlightPlayerPieces();
                    }
                }
                
                //Check GoButton Visibility
                Transform t = SingletonMonoBehaviour<TutorialManager>.Instance.GoButton;
                // Lifting the piece off the tutorial tile hides and disables Go again, and placing
                // one shows and enables it.
                if(m_TutorialTile.Piece == null)
                {
                    if(m_GoButtonVisible)
                    {
                        m_GoButtonVisible = false;
                        // DOKill(false) stops the opposite tween without completing it, so the new
                        // tween starts from the current scale.
                        t.DOKill(false);
                        t.DOScale(Vector3.zero, .4f);
                        t.GetComponentInChildren<Selectable>().interactable = false;
                    }
                }
                else
                {
                    if(!m_GoButtonVisible)
                    {
                        m_GoButtonVisible = true;
                        t.DOKill(false);
                        t.DOScale(Vector3.one, .4f);
                        t.GetComponentInChildren<Selectable>().interactable = true;
                    }
                }
            }
        }

        #endregion

        #region Custom Methods
        public void Next()
        {
            // Guards against double advances; code that advances from game events clears m_Clicked
            // first.
            if(m_Clicked) return;
            m_Clicked = true;
            
            HideNextButton();

            // Index is raised before the branches, so each branch sets up the step just entered.
            Index++;
            if(Index == 1)
            {
                // The tile is found by its scene path, so LINE_3/Tile_W_1 must exist when index 1
                // begins.
                m_TutorialTile = GameObject.Find("LINE_3/Tile_W_1").GetComponent<TileBehaviour>();
                m_TutorialTile.Tutorialize();
            }
            else if(Index == 2)
            {
                StopHighlightPlayerPieces();
                // The piece the player placed on the tutorial tile becomes the current piece,
                // replacing the one chosen by RegisterPieces.
                m_CurrentPiece = m_TutorialTile.Piece;
                m_TutorialTile.Untutorialize();
                StartCoroutine(CO_SelectPieceToCapture(false, .5f));
                // Subscribed from index 2 on; TurnSkipped removes itself after its first call.
                SingletonMonoBehaviour<TurnManager>.Instance.OnEnemyTurn += TurnSkipped;
            }
            else if(Index == 3)
            {
                StartCoroutine(CO_SelectPieceToCapture(true, .5f));
            }
            else if(Index == 4)
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOKill();
                SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOFade(.4f, .4f);
            }

            // Past the last sentence, cleanup runs instead of showing text. m_CurrentPiece and
            // m_TutorialTile must still be set here, because both are used before being cleared.
            if(Index >= m_Sentences.Length)
            {
                StopHighlightPlayerPiece();
                m_CurrentPiece = null;
                m_TutorialTile.Untutorialize();
                m_TutorialTile = null;
                Hide();
                SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialDonePlaytest = true;
                SingletonMonoBehaviour<TutorialManager>.Instance.OnFinishTutorial?.Invoke();
                SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOKill();
                SingletonMonoBehaviour<TutorialManager>.Instance.Background.DOFade(0, .4f);
                return;
            }

            // Indices 1 and 3 advance from board actions, not clicks, so no Next button appears
            // for them.
            if(Index != 1 && Index != 3)
            {
                ShowNextButton();
            }
            ShowSentence();
        }

        protected override void ShowNextButton()
        {
            // Both show overrides block the button at indices 1 and 3, including calls from
            // CO_Appear.
            if(Index != 1 && Index != 3)
            {
                base.ShowNextButton();
            }
        }

        protected override void ShowNextButtonInstant()
        {
            if(Index != 1 && Index != 3)
            {
                base.ShowNextButtonInstant();
            }
        }

        protected override void Hide()
        {
            base.Hide();
            // The Wait button's tween is delayed 0.25 s and lasts 0.65 s, so it becomes
            // interactable only at 0.9 s. The crumble UI grows at the same time.
            SingletonMonoBehaviour<TutorialManager>.Instance.WaitButton.DOScale(Vector3.one, .65f).SetDelay(.25f).SetEase(Ease.OutBack).onComplete += () => 
            {
                SingletonMonoBehaviour<TutorialManager>.Instance.WaitButton.GetComponentInChildren<Selectable>().interactable = true;
            };
            SingletonMonoBehaviour<TutorialManager>.Instance.CrumbleUI.DOScale(Vector3.one, .65f).SetEase(Ease.OutBack);

            SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialDonePlaytest = true;
            SingletonMonoBehaviour<SaveManager>.Instance.SaveProgression(false, false);
            // After progression is saved, three PiecesOnBoard entries are set to "P_W" and the
            // data is stored under "SAVE". The tutorial canvas is then disabled after 1.15 s.
            DataManager.Instance.Data.PiecesOnBoard[26] = "P_W";
            DataManager.Instance.Data.PiecesOnBoard[33] = "P_W";
            DataManager.Instance.Data.PiecesOnBoard[35] = "P_W";
            SaveSystem.Save.Store(DataManager.Instance.Data,"SAVE");
            
            SingletonMonoBehaviour<InterfaceManager>.Instance.DisableCanvasTutorial(1.15f);
        }

        private void ChangeSentenceToPromotionIssue(PieceType pieceType)
        {
            // A queen promotion keeps the current sentence. Any other piece type swaps in the
            // disobey text and rebuilds the layout to fit it.
            if(pieceType == PieceType.QUEEN) return;
            m_Text.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["tutorial"]["wave-1-step-4-disobey"]);
            RebuildLayout();
        }

        private void TurnSkipped()
        {
            // Setting Index to 3 makes Next raise it to 4, which fades the background to 0.4 and
            // shows sentence 4 with a Next button. The tile is untutorialized and m_Clicked
            // cleared first so the guard lets Next through.
            Index = 3;
            m_TutorialTile.Untutorialize();
            m_Clicked = false;
            Next();
            SingletonMonoBehaviour<TurnManager>.Instance.OnEnemyTurn -= TurnSkipped;
        }

        private void HighlightEnemyPieces()
        {
            // Every piece in these lists needs an OutlineOnPiece component; HideOutline is always
            // passed null.
            foreach(BasePieceBehaviour p in m_EnemyPieces)
            {
                p.GetComponent<OutlineOnPiece>().ShowOutline();
            }
        }
        private void StopHighlightEnemyPieces()
        {
            foreach(BasePieceBehaviour p in m_EnemyPieces)
            {
                p.GetComponent<OutlineOnPiece>().HideOutline(null);
            }
        }
        private void HighlightPlayerPieces()
        {
            foreach(BasePieceBehaviour p in m_PlayerPieces)
            {
                p.GetComponent<OutlineOnPiece>().ShowOutline();
            }
        }
        private void StopHighlightPlayerPieces()
        {
            foreach(BasePieceBehaviour p in m_PlayerPieces)
            {
                p.GetComponent<OutlineOnPiece>().HideOutline(null);
            }
        }

        private void HighlightPlayerPiece()
        {
            // The single-piece variants act on m_CurrentPiece, so it must be set.
            m_CurrentPiece.GetComponent<OutlineOnPiece>().ShowOutline();
        }

        private void StopHighlightPlayerPiece()
        {
            m_CurrentPiece.GetComponent<OutlineOnPiece>().HideOutline(null);
        }
        private void RegisterPieces()
        {
            // The lists are appended to, not cleared; CO_Appear calls this once.
            foreach(var p in FindObjectsOfType<BasePieceBehaviour>())
            {
                if(p.PieceColor == PieceColor.BLACK)
                {
                    m_EnemyPieces.Add(p);
                }
                else
                {
                    m_PlayerPieces.Add(p);
                }
            }

            // Picks the player piece with the greatest world y, counting only pieces above -2.
            // Example: pieces at y 0.5 and 1.2 give the one at 1.2. If none is above -2,
            // m_CurrentPiece keeps its previous value.
            float highestPos = -2;
            foreach(BasePieceBehaviour p in m_PlayerPieces)
            {
                if(p.transform.position.y > highestPos)
                {
                    m_CurrentPiece = p;
                    highestPos = p.transform.position.y;
                }
            }
        }

        protected override void OnIndexChanged()
        {
            // Indices 0, 2 and 4 focus the tutorial panel. Indices 1, 3 and 12 focus the board,
            // and index 3 centres on the frontmost pawn.
            if(Index == 0)
            {
                FocusTutorial();
            }
            if(Index == 1)
            {
                StartCoroutine(IE_FocusBoard(null));
            }
            if(Index == 2)
            {
                FocusTutorial();
            }
            if(Index == 3)
            {
                StartCoroutine(IE_FocusBoard(GetFrontmostPiece(PieceType.PAWN)));
            }
            if(Index == 4)
            {
                FocusTutorial();
            }
            if(Index == 12)
            {
                StartCoroutine(IE_FocusBoard(null));
            }
        }

        #endregion
    }
}
