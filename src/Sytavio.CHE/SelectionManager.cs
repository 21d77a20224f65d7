/*
 * Turns mouse or gamepad pointer input into picking up, carrying and dropping chess pieces and
 * gambits, and into choosing a tile, with different rules for each game state. Update runs every
 * frame and always calls HandleGambitMovement first. It then hands off to one handler for the
 * current state: piece placement (board placement, shop, wheel game), in-game moves, or tile
 * selection. A press stores the held object and the tile or place it came from, and the later
 * release reads that stored state to decide where the object lands. In click-to-move mode, two
 * waiting flags make the drop happen on the second release instead of the first. Outcomes are
 * announced through the public Action fields, and ForceRelease puts anything held back and clears
 * the shared state when input is interrupted.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;
using Sytavio.SaveSystem;
using Sytavio.Audio;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    /// <summary>
    /// The Action fields below are the only way outcomes leave this class; each is raised with a
    /// null-conditional call, so having no subscriber is allowed.
    /// </summary>
    public class SelectionManager : SingletonMonoBehaviour<SelectionManager>
    {
        #region Variables

        /// <summary>
        /// The piece held between a press and its release; null while nothing is held. SelectPiece
        /// sets it, and it is cleared by ForceRelease, ReleaseEffect and the end of an in-game
        /// release.
        /// </summary>
        [Header("REFERENCES")]
        private BasePieceBehaviour m_CurrentPiece;
        /// <summary>
        /// The tile the held piece was lifted from. Only SelectPiece sets it, and only when that
        /// tile's Piece is the selected piece; rejected drops return the piece here.
        /// </summary>
        public TileBehaviour PreviousTile => m_PreviousTile; 
        /// <summary>
        /// Transform of the gambit being carried. It is set together with m_PreviousGambitPlace on
        /// a press, so the code that returns a gambit can rely on both being present.
        /// </summary>
        private Transform m_CurrentGambit;
        /// <summary>
        /// The gambit place the carried gambit came from; it is the return target when a drop is
        /// refused or interrupted.
        /// </summary>
        public GambitPlaceBehaviour PreviousGambitPlace => m_PreviousGambitPlace; 
        /// <summary>
        /// Tiles currently lit with ShowMovement for the held piece. The field is replaced with the
        /// list from GetTilesAvailable instead of being refilled, so every clearing path calls
        /// HideMovement on each entry before Clear.
        /// </summary>
        private List<TileBehaviour> m_VisibleTiles = new List<TileBehaviour>();

        public List<TileBehaviour> VisibleTiles => m_VisibleTiles;

        /// <summary>
        /// True when the held piece was picked from a stock tile during play. It suppresses move
        /// highlights and routes the release into the stock-to-board placement rules.
        /// </summary>
        [SerializeField]
        private bool m_CurrentPieceIsStock;

        /// <summary>
        /// Click-to-move only: set on the release that follows picking a gambit, so the next
        /// release drops it instead of the first one.
        /// </summary>
        private bool m_WaitingForSecondClick_Gambit;

        /// <summary>
        /// Click-to-move only, for chess pieces: set on the first release after a selection so the
        /// piece stays lifted until the next release.
        /// </summary>
        private bool m_WaitingForSecondClick_ChessPiece;

        [Header("SETTINGS")]
        [SerializeField]
        private bool m_CanMove = true;

        [SerializeField]
		private float m_FollowSpeed = 3f;
        [SerializeField]
        private float m_RotationAmount = 20f;
        [SerializeField]
        private float m_RotationSpeed = 20f;

        /// <summary>
        /// Smoothed tilt, kept across frames and shared by whichever object is currently following
        /// the pointer.
        /// </summary>
        private Vector3 m_RotationDelta;
        /// <summary>
        /// Destination tile of the release being processed. HandleTileSelection also uses it to
        /// remember the tile that was pressed.
        /// </summary>
        private TileBehaviour m_Tile;
        private TileBehaviour m_PreviousTile;
        /// <summary>
        /// Gambit place whose cursor is lit. HandleGambitMovement also uses it as the drop target.
        /// </summary>
        private GambitPlaceBehaviour m_GambitPlace;
        private GambitPlaceBehaviour m_PreviousGambitPlace;
        /// <summary>
        /// Tile whose cursor ShowCursor has enabled, so only one tile is highlighted at a time.
        /// </summary>
        private TileBehaviour m_SelectedTile;
        /// <summary>
        /// Smoothed offset between the followed object and the pointer, kept across frames by
        /// FollowRotation.
        /// </summary>
        private Vector3 m_MovementDelta;
        /// <summary>
        /// Set when a press selected nothing, or when it picked a gambit. In placement states the
        /// next release sees it, clears it and does nothing else.
        /// </summary>
        private bool m_FailToGetPiece;
        /// <summary>
        /// Gates HandleTileSelection. Behave sets it when TILE_PLACEMENT begins, and an accepted
        /// tile click clears it, so only one tile is chosen.
        /// </summary>
        private bool m_CanPlace = false;

        public Action<BasePieceBehaviour> OnPutPieceInStock;
        public Action<BasePieceBehaviour> OnPutPieceOnBoard;
        public Action<BasePieceBehaviour> OnMovePieceFromStockToStock;
        public Action<BasePieceBehaviour, BasePieceBehaviour> OnSwitchPieceInStockNotInStock;
        public Action<BasePieceBehaviour, BasePieceBehaviour> OnSwitchPiecesInStock;
        /// <summary>
        /// Arguments are the capturing piece, the captured piece and the tile where the capture
        /// happened.
        /// </summary>
        public Action<BasePieceBehaviour, BasePieceBehaviour, TileBehaviour> OnCapture;
        public Action<TileBehaviour> OnCaptureFinalBoss;
        public Action<BasePieceBehaviour, TileBehaviour> OnMove;
        public Action<BasePieceBehaviour, TileBehaviour> OnPawnPromotionAsMoved;
        public Action<BasePieceBehaviour, TileBehaviour> OnPromote;
        public Action<BasePieceBehaviour> OnMoveInBoardPlacement;
        public Action<BasePieceBehaviour, TileBehaviour> OnPlacePieceOnBoardInGame;
        public Action<BasePieceBehaviour> OnSelect;
        public Action OnGambitSelection;
        public Action<BasePieceBehaviour> OnSelectStockPiece;
        public Action<BasePieceBehaviour> OnReleaseStockPiece;
        public Action<TileBehaviour> OnMoveOnModifiedTile;
        /// <summary>
        /// Raised for an already modified tile. Selection stays blocked (CanPlace false) until
        /// CanPlace is set again or ReplaceTile is called.
        /// </summary>
        public Action<TileBehaviour> OnAskForConfirmation;
        public Action OnShakeChain;
        /// <summary>
        /// Raised after a move unless it promoted or was a skydiver king placement;
        /// OnPlayerMadeAnActionThatEndsItsTurn is raised for every move.
        /// </summary>
        public Action OnHasPlayed;
        public Action OnPlayerMadeAnActionThatEndsItsTurn;
        public Action OnPlaceTile;
        public Action<BasePieceBehaviour> OnTryToPlayBlockedPiece;

        /// <summary>
        /// A gamepad always forces drag-and-drop; otherwise the saved control setting is used.
        /// </summary>
        ControlType ActiveControlType
        {
            get
            {
                if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
                {
                    return ControlType.DRAG_AND_DROP;
                }
                else
                {
                    return DataManager.Instance.SettingData.CurrentControls;
                }
            }
        }


        public BasePieceBehaviour CurrentPiece { get => m_CurrentPiece; set => m_CurrentPiece = value; }
        public Transform CurrentGambit { get => m_CurrentGambit; set => m_CurrentGambit = value; }


        public bool CanPlace { get => m_CanPlace; set => m_CanPlace = value; }

        public bool CanMove { get => m_CanMove; set => m_CanMove = value; }

        /// <summary>
        /// Pointer position in world space. For the mouse, z comes from ScreenToWorldPoint, so
        /// callers overwrite z before raycasting or following.
        /// </summary>
        public Vector3 PointerPosition
        {
            get
            {
                Vector3 a;
                if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
                {
                    a = GamePadSelectionManager.Instance.Position;
                }
                else
                {
                    a = CameraManager.Instance.MainCamera.ScreenToWorldPoint(Input.mousePosition);
                }
                return a;
            }
        }

        /// <summary>
        /// For the mouse this is true only on the frame the left button goes down; for the gamepad
        /// it is read from GamePadSelectionManager.
        /// </summary>
        private bool PointerDown
        {
            get
            {
                var pointerDown = false;
                if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
                {
                    pointerDown = GamePadSelectionManager.Instance.Down;
                }
                else
                {
                    pointerDown = Input.GetMouseButtonDown(0);
                }
                return pointerDown;
            }
        }

        /// <summary>
        /// Release counterpart of PointerDown; for the mouse it is true only on the frame the left
        /// button goes up.
        /// </summary>
        private bool PointerUp
        {
            get
            {
                var pointerUp = false;
                if (ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad)
                {
                    pointerUp = GamePadSelectionManager.Instance.Up;
                }
                else
                {
                    pointerUp = Input.GetMouseButtonUp(0);
                }
                return pointerUp;
            }
        }
        #endregion

        /// <summary>
        /// Behave is hooked up here and unhooked in OnDestroy.
        /// </summary>
        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }

        /// <summary>
        /// The manager may already be gone during teardown, so it is checked before unsubscribing.
        /// </summary>
        private void OnDestroy()
        {
            if(GameManager.Instance)
                GameManager.Instance.onStateChanged -= Behave;
        }

        /// <summary>
        /// Drops anything held when the app pauses, so no piece stays lifted with no input to
        /// release it.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if(pause)
                ForceRelease();
        }

        /// <summary>
        /// Losing focus releases held objects for the same reason as pausing.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
                ForceRelease();
        }

        #region Behaviours
        /// <summary>
        /// Listen the event onStateChange to adapt the movement behaviour progressively.
        /// </summary>
        /// <param name="state">The state of the game.</param>

        private void Behave(State state)
        {
            // Entering INGAME, BOARD_PLACEMENT or SHOP clears a leftover fail flag so the first
            // release in the new state is not swallowed. TILE_PLACEMENT reopens tile selection,
            // PAUSE and RUN_INFO drop held objects, and other states change nothing.
            switch (state)
            {
                case State.INGAME:
                    m_FailToGetPiece = false;
                    break;
                case State.BOARD_PLACEMENT:
                    m_FailToGetPiece = false;
                    break;
                case State.SHOP:
                    m_FailToGetPiece = false;
                    break;
                case State.TILE_PLACEMENT:
                    CanPlace = true;
                    break;
                case State.PAUSE:
                    ForceRelease();
                    break;
                case State.RUN_INFO:
                    ForceRelease();
                    break;

            }
        }

        /// <summary>
        /// Raycast every frame and test the state of the game to send it to the right methods handling movement bahaviour.
        /// </summary>
        private void Update()
        {
            // While movement is disabled, a held gambit is sent back and re-parented to its place,
            // and a held piece gets its release animation and zero rotation. All references are
            // dropped so nothing is carried once movement resumes.
            if (!m_CanMove)
            {
                if (m_CurrentGambit)
                {
                    m_CurrentGambit.transform.DOFollow(m_PreviousGambitPlace.GambitParent, 0.1f);
                    m_CurrentGambit.parent = m_PreviousGambitPlace.GambitParent;
                    m_CurrentGambit = null;
                }
                if (m_CurrentPiece)
                {
                    m_CurrentPiece.ReleaseAnimation();
                    m_CurrentPiece.transform.DORotate(Vector3.zero, 0.1f);
                    m_CurrentPiece = null;
                }
                if (m_Tile)
                    m_Tile = null;
                if (m_PreviousTile)
                    m_PreviousTile = null;
                if (m_GambitPlace)
                    m_GambitPlace = null;
                return;
            }


            // Rays start at z = -2 and travel up to 20 units along +z; the integer arguments are
            // layer masks.
            Vector3 pos = PointerPosition;
            pos.z = -2;
            // This hit is only used for ShowCursorGambit at the end of Update.
            RaycastHit2D hit_GambitPlace = Physics2D.Raycast(pos, Vector3.forward, 20f, 2048);

            // Runs in every state before the state handlers, so a gambit picked this frame already
            // makes m_CurrentGambit non-null and stops them from selecting a piece on the same
            // press.
            HandleGambitMovement(pos);
            
            // The shop allows moves only after its tutorial, WHEEL_GAME passes true to restrict
            // moves to stock tiles, INGAME requires TurnManager to allow play, and tile placement
            // requires CanPlace.
            if (GameManager.Instance.CurrentState == State.BOARD_PLACEMENT)
            {
                HandleMovementInPiecePlacement();
            }
            else if (GameManager.Instance.CurrentState == State.SHOP)
            {
                if(ChessDataManager.Instance.ShopTutorialDone)
                    HandleMovementInPiecePlacement();
            }
            else if(GameManager.Instance.CurrentState == State.WHEEL_GAME)
            {
                HandleMovementInPiecePlacement(true);
            }
            else if (GameManager.Instance.CurrentState == State.INGAME && TurnManager.Instance.CanPlay)
            {
                HandleMovementInInGame(pos);
            }
            else if (GameManager.Instance.CurrentState == State.TILE_PLACEMENT && CanPlace)
            {
                HandleTileSelection();
            }

            // Gambit place highlights are shown only while no piece is held.
            if(CurrentPiece == null)
                ShowCursorGambit(hit_GambitPlace);

            // In click-to-move the gambit stays at its lifted local position instead of following
            // the pointer.
            if (ActiveControlType == ControlType.CLICK_TO_MOVE)
            {
                return;
            }

            if (m_CurrentGambit)
            {
                SmoothFollow(m_CurrentGambit);
                FollowRotation(m_CurrentGambit);
            }
        }

        /// <summary>
        /// Cancels running tweens and animates a held gambit back to its place and a held piece
        /// back to m_PreviousTile, re-parenting it and storing it as that tile's Piece. With no
        /// m_PreviousTile the piece is only unselected where it is. Highlights and flags are reset,
        /// but the two second-click flags are left as they are.
        /// </summary>
        public void ForceRelease()
        {
            if(m_CurrentGambit != null)
            {
                // The place is released first so its selected look ends before the gambit returns.
                m_PreviousGambitPlace?.Release();
                DOTween.Kill(m_CurrentGambit);
                m_CurrentGambit.transform.DOFollow(m_PreviousGambitPlace.GambitParent, 0.1f);
                m_CurrentGambit.transform.DORotate(Vector3.zero, 0.1f);
                m_CurrentGambit = null;
            }

            if (m_CurrentPiece != null)
            {
                if(m_CurrentPiece.CurrentTile != null)
                    m_CurrentPiece.CurrentTile.HideCurrentTile();

                // Stops any follow or lift tween on the piece so the return tween below is not
                // fought.
                DOTween.Kill(m_CurrentPiece.transform);
                m_CurrentPiece.ReleaseAnimation();
                m_CurrentPiece.transform.DORotate(Vector3.zero, 0.1f);
                if (m_PreviousTile != null)
                {
                    m_CurrentPiece.transform.parent = m_PreviousTile.PlaceToPutPieces;
                    m_CurrentPiece.transform.DOFollow(m_PreviousTile.PlaceToPutPieces, 0.1f);
                    m_PreviousTile.Piece = m_CurrentPiece;
                }
                m_CurrentPiece = null;
            }
            m_PreviousTile = null;
            m_Tile = null;
            m_CurrentPieceIsStock = false;
            m_FailToGetPiece = false;

            // Board piece highlights come from GetTilesAvailable and are hidden here before the
            // list is emptied.
            foreach (var item in m_VisibleTiles)
            {
                item.HideMovement();
            }
            m_VisibleTiles.Clear();
        }

        /// <summary>
        /// Method to handle the movement of gambit.
        /// </summary>
        /// <param name="position">Position of pointer in Screen Space relatively to the camera orthographicSize </param>
        private void HandleGambitMovement(Vector3 position)
        {
            //Linecast from Pointer Position to forward until it hits GambitPlace Layer
            RaycastHit2D hit_Gambit = Physics2D.Raycast(position, Vector3.forward, 20f, 1024);
            // Three rays: gambits, gambit places, and mask 4096. Any hit on the last one blocks
            // all gambit input this frame, including drops.
            RaycastHit2D hit_GambitPlace = Physics2D.Raycast(position, Vector3.forward, 20f, 2048);
            if(Physics2D.Raycast(position, Vector3.forward, 20f, 4096).transform)
                return;
            // True in drag mode, or in click-to-move when no second click is pending.
            bool hasSelectedGambit = ActiveControlType == ControlType.DRAG_AND_DROP || (ActiveControlType == ControlType.CLICK_TO_MOVE && !m_WaitingForSecondClick_Gambit);

            // First press: a gambit can be taken only if both a gambit and a gambit place are
            // under the pointer and nothing is held. m_FailToGetPiece is set so the placement
            // handler ignores the matching release.
            if (PointerDown && m_CurrentGambit == null && m_CurrentPiece == null && hasSelectedGambit)
            {
                if (hit_Gambit.transform != null && hit_GambitPlace.transform)
                {
                    m_CurrentGambit = hit_Gambit.transform;
                    m_PreviousGambitPlace = hit_GambitPlace.transform.GetComponent<GambitPlaceBehaviour>();
                    m_FailToGetPiece = true;
                    AudioManager.Play(AudioEvents.TakePiece, false, UnityEngine.Random.Range(0.7f, 0.9f));
                    // In click-to-move the place is marked selected and the gambit is lifted 0.5
                    // units locally; in drag mode it follows the pointer from Update instead.
                    if (ActiveControlType == ControlType.CLICK_TO_MOVE)
                    {
                        m_PreviousGambitPlace.Select();
                        m_CurrentGambit.transform.DOLocalMove(Vector3.up * 0.5f, 0.25f).SetEase(Ease.OutBack);
                    }
                    OnGambitSelection?.Invoke();
                    return;
                }
            }
            else if (PointerDown && m_CurrentGambit == null && ActiveControlType == ControlType.CLICK_TO_MOVE && m_CurrentPiece != null)
            {
                if (hit_Gambit.transform != null && hit_GambitPlace.transform)
                {
                    ForceRelease();
                    m_CurrentGambit = hit_Gambit.transform;
                    m_PreviousGambitPlace = hit_GambitPlace.transform.GetComponent<GambitPlaceBehaviour>();
                    m_FailToGetPiece = true;
                    AudioManager.Play(AudioEvents.TakePiece, false, UnityEngine.Random.Range(0.7f, 0.9f));
                    if(ActiveControlType == ControlType.CLICK_TO_MOVE)
                    {
                        m_PreviousGambitPlace.Select();
                        m_CurrentGambit.transform.DOLocalMove(Vector3.up * 0.5f, 0.25f).SetEase(Ease.OutBack);
                    }
                    OnGambitSelection?.Invoke();
                    return;
                }
            }
            else if (PointerUp)
            {
                // First release after a click-to-move pick: arm the second click and keep holding.
                // Presses in between do nothing here because m_CurrentGambit is set.
                if (ActiveControlType == ControlType.CLICK_TO_MOVE && m_WaitingForSecondClick_Gambit == false && m_CurrentGambit != null)
                {
                    m_WaitingForSecondClick_Gambit = true;
                    return;
                }
                // Drop: the source place is released and the pending second click cleared whether
                // or not a gambit is held.
                m_PreviousGambitPlace?.Release();
                m_WaitingForSecondClick_Gambit = false;
                if (m_CurrentGambit)
                {
                    AudioManager.Play(AudioEvents.DropChessPiece, false, UnityEngine.Random.Range(0.7f, 0.9f), customVolume: 0.1f);

                    // The drop target is the place under the pointer. The same place puts the
                    // gambit back, an empty place receives it, and an occupied place swaps,
                    // sending its gambit to the source place.
                    if (hit_GambitPlace.transform)
                    {
                        GambitPlaceBehaviour tempGambitPlace = hit_GambitPlace.transform.GetComponent<GambitPlaceBehaviour>();

                        // Moves the cursor highlight to the drop place when it differs from the
                        // one already lit.
                        if (tempGambitPlace != m_GambitPlace)
                        {
                            if (m_GambitPlace)
                                m_GambitPlace.DisableCursor();

                            m_GambitPlace = tempGambitPlace;

                            if (m_GambitPlace)
                                m_GambitPlace.EnableCursor();
                        }


                        if (m_GambitPlace == m_PreviousGambitPlace)
                        { 
                            m_CurrentGambit.transform.DOFollow(m_GambitPlace.GambitParent, 0.1f);
                            m_GambitPlace.CurrentGambit = m_CurrentGambit.GetComponent<GambitBehaviour>();
                        }
                        else if (m_GambitPlace.CurrentGambit == null)
                        {
                            // Empty target: the source place gives up its gambit before the target
                            // takes it and becomes its parent.
                            m_PreviousGambitPlace.CurrentGambit = null;
                            m_CurrentGambit.transform.DOFollow(m_GambitPlace.GambitParent, 0.1f);
                            m_GambitPlace.CurrentGambit = m_CurrentGambit.GetComponent<GambitBehaviour>();
                            m_CurrentGambit.parent = m_GambitPlace.GambitParent;
                        }
                        else
                        {
                            // Swap: the target's gambit is assigned to and re-parented under the
                            // source place before the target takes the carried one.
                            m_PreviousGambitPlace.CurrentGambit = m_GambitPlace.CurrentGambit;
                            m_GambitPlace.CurrentGambit.transform.parent = m_PreviousGambitPlace.GambitParent;
                            m_GambitPlace.CurrentGambit.transform.DOFollow(m_PreviousGambitPlace.GambitParent, 0.1f);
                            m_GambitPlace.CurrentGambit = m_CurrentGambit.GetComponent<GambitBehaviour>();
                            m_CurrentGambit.transform.DOFollow(m_GambitPlace.GambitParent, 0.1f);
                            m_CurrentGambit.parent = m_GambitPlace.GambitParent;
                        }
                    }
                    else
                        m_CurrentGambit.transform.DOFollow(m_PreviousGambitPlace.GambitParent, 0.1f);

                    // Clears any tilt left by FollowRotation.
                    m_CurrentGambit.transform.DORotate(Vector3.zero, 0.1f);

                    m_CurrentGambit = null;
                }
            }
        }

        /// <summary>
        /// Method to handle the movement of a chesspiece while in game.
        /// </summary>
        /// <param name="position">Position of pointer in Screen Space relatively to the camera orthographicSize</param>
        private void HandleMovementInInGame(Vector3 position)
        {
            //Linecast from Pointer Position to forward until it hits Chesspiece Layer
            RaycastHit2D hit_Piece = Physics2D.Raycast(position, Vector3.forward, 20f, 256);
            //Linecast from Pointer Position to forward until it hits Tile Layer
            RaycastHit2D hit_Tile = Physics2D.Raycast(position, Vector3.forward, 20f, 64);

            Debug.DrawRay(position, Vector3.forward, Color.red);

            // Null when no piece is under the pointer.
            BasePieceBehaviour tempPiece = hit_Piece.transform?.GetComponent<BasePieceBehaviour>();

            //Drag & Drop
            bool standardPullDown = (ActiveControlType == ControlType.CLICK_TO_MOVE && m_WaitingForSecondClick_ChessPiece == false) || ActiveControlType == ControlType.DRAG_AND_DROP || ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad;

            //Scenario 1 - Click to move
            //First click on button down
            bool firstClickInClickToMove = PointerDown && m_CurrentGambit == null && m_CurrentPiece == null && standardPullDown;

            //Click to move + gambit enabled
            bool seconClickInClickToMoveWithGambit = PointerDown && m_CurrentGambit != null && ActiveControlType == ControlType.CLICK_TO_MOVE && m_CurrentPiece == null; 

            //Regular click to move something
            bool regularClickToMove = PointerDown && m_CurrentGambit == null && ActiveControlType == ControlType.CLICK_TO_MOVE && m_CurrentPiece != null && m_CurrentPiece != tempPiece && tempPiece != null && tempPiece.PieceColor == PieceColor.WHITE;

            if (firstClickInClickToMove)
            {
                // A press on no piece is marked as failed. On an empty stock tile it stops here;
                // on an empty board tile it continues, and SelectPiece then raises OnSelect with
                // null.
                if (hit_Piece.transform == null)
                {
                    m_FailToGetPiece = true;

                    if (hit_Tile.transform)
                    {
                        if (hit_Tile.transform.GetComponent<TileBehaviour>().IsStock)
                        {
                            m_WaitingForSecondClick_ChessPiece = false;
                            return;
                        }
                    }
                }
                if (hit_Tile.transform != null)
                {
                    // A chaos-blocked piece is refused with a cancel sound and an event; no
                    // selection state changes.
                    if (tempPiece != null && tempPiece.Modifier.IsChaosBlocked)
                    {
                        AudioManager.Play(AudioEvents.Cancel, false);
                        OnTryToPlayBlockedPiece?.Invoke(tempPiece);
                        return;
                    }
                    if (hit_Tile.transform.GetComponent<TileBehaviour>().IsStock)
                    {
                        // While the boss portal is active, stock pieces cannot be taken and the
                        // chain shake event is raised instead.
                        if (BossManager.Instance.Portal == true)
                        {
                            OnShakeChain?.Invoke();
                            m_FailToGetPiece = true;
                            m_WaitingForSecondClick_ChessPiece = false;
                            return;
                        }

                        // OnSelectStockPiece and the stock flag are set before the colour and
                        // selection checks. If those later reject the press, the flag is cleared
                        // on the next release when nothing is held.
                        OnSelectStockPiece?.Invoke(tempPiece);
                        m_CurrentPieceIsStock = true;
                    }
                }

                // Black pieces cannot be selected.
                if (hit_Piece.transform && hit_Piece.transform.GetComponent<BasePieceBehaviour>().PieceColor == PieceColor.BLACK)
                {
                    m_WaitingForSecondClick_ChessPiece = false;
                    return;
                }


                SelectPiece(hit_Piece, hit_Tile);

                if (!m_CurrentPiece)
                {
                    m_WaitingForSecondClick_ChessPiece = false;
                    return;
                }

                // Keyboard-and-mouse click-to-move lifts the piece 0.3 units, since it will not
                // follow the pointer.
                if (ActiveControlType == ControlType.CLICK_TO_MOVE && ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
                    m_CurrentPiece.transform.DOLocalMove(m_CurrentPiece.transform.localPosition + Vector3.up * 0.3f, 0.25f).SetEase(Ease.OutBack);

                m_CurrentPiece.CurrentTile.ShowCurrentTile();

                // Stock pieces get no move highlights; where they can land is decided by the stock
                // placement rules on release.
                if (!m_CurrentPieceIsStock)
                {
                    m_VisibleTiles = m_CurrentPiece.GetTilesAvailable();

                    foreach (var item in m_VisibleTiles)
                        item.ShowMovement();
                }
            }
            //Scenario 2
            else if (seconClickInClickToMoveWithGambit || regularClickToMove)
            {
                // Switching needs both a piece and a tile under the pointer. The old piece's stock
                // release is announced and ForceRelease returns it before the new piece is picked.
                if (hit_Piece.transform != null && hit_Tile.transform != null)
                {
                    if (m_CurrentPiece != null && m_CurrentPiece.InStock)
                    {
                        OnReleaseStockPiece?.Invoke(m_CurrentPiece);
                    }

                    ForceRelease();

                    m_WaitingForSecondClick_ChessPiece = false;

                    if (hit_Piece.transform && hit_Piece.transform.GetComponent<BasePieceBehaviour>().PieceColor == PieceColor.BLACK)
                    {
                        return;
                    }
                    SelectPiece(hit_Piece, hit_Tile);

                    if (!m_CurrentPiece)
                    {
                        return;
                    }

                    // Here stock membership is read from the selected piece's InStock, not from
                    // the tile hit.
                    if (m_CurrentPiece != null && m_CurrentPiece.InStock)
                    {
                        OnSelectStockPiece?.Invoke(m_CurrentPiece);
                        m_CurrentPieceIsStock = true;
                    }

                    if (ActiveControlType == ControlType.CLICK_TO_MOVE && ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
                        m_CurrentPiece.transform.DOLocalMove(m_CurrentPiece.transform.localPosition + Vector3.up * 0.3f, 0.25f).SetEase(Ease.OutBack);

                    m_CurrentPiece.CurrentTile.ShowCurrentTile();

                    if (!m_CurrentPieceIsStock)
                    {
                        m_VisibleTiles = m_CurrentPiece.GetTilesAvailable();

                        foreach (var item in m_VisibleTiles)
                            item.ShowMovement();
                    }
                }
            }    
            else if (PointerUp)
            {
                // First release after a click-to-move pick arms the second click and keeps the
                // piece lifted.
                if(ActiveControlType == ControlType.CLICK_TO_MOVE && ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad && m_WaitingForSecondClick_ChessPiece == false && m_CurrentPiece != null)
                {
                    m_WaitingForSecondClick_ChessPiece = true;
                    return;
                }
                m_WaitingForSecondClick_ChessPiece = false;

                //pull button up and no chesspiece selected
                if (m_CurrentPiece == null && m_CurrentGambit == null)
                {
                    m_CurrentPieceIsStock = false;
                    return;
                }

                // Until the playtest tutorial is done, dropping onto a tile that is not a tutorial
                // tile sends the piece back to its origin. Releasing over no tile skips this
                // check.
                if(!ChessDataManager.Instance.TutorialDonePlaytest && hit_Tile.transform && m_CurrentPiece != null)
                {
                    TileBehaviour temp = hit_Tile.transform.GetComponent<TileBehaviour>();
                    
                    if(temp == null || !temp.IsTutorial)
                    {
                        if(m_CurrentPiece != null)
                        {
                            m_Tile = m_PreviousTile;
                            m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                        }
                        DOTween.Kill(m_CurrentPiece.transform);
                        m_CurrentPiece.transform.DOFollow(m_Tile.PlaceToPutPieces, 0.1f);
                        m_CurrentPiece.ReleaseAnimation();
                        m_CurrentPiece.transform.DORotate(Vector3.zero, 0.1f);

                        foreach (var item in m_VisibleTiles)
                            item.HideMovement();

                        m_VisibleTiles.Clear();

                        m_CurrentPiece = null;
                        m_PreviousTile = null;
                        m_Tile = null;
                        m_CurrentPieceIsStock = false;
                        m_FailToGetPiece = false;

                        return;
                    }
                } 

                //Pull button up, chesspiece is selected and not taking a default behavior (fail to get piece)
                if (m_CurrentPiece)
                {
                    if (m_CurrentPieceIsStock)
                        OnReleaseStockPiece?.Invoke(m_CurrentPiece);

                    // capture and first (a placement from stock) choose the landing animation;
                    // hasMoved means a real move or placement happened and the turn logic below
                    // should run.
                    bool capture = false;
                    bool hasMoved = false;
                    bool first = false;
                    m_CurrentPiece.CurrentTile.HideCurrentTile();

                    bool promoted;

                    #region Update Pieces Behaviour
                    if (hit_Tile.transform)
                    {
                        //Get the tile over which we release the chesspiece
                        TileBehaviour tempTile = hit_Tile.transform.GetComponent<TileBehaviour>();
                        // Oshiya raises the board limit by one. For example, with MaxPieceOnBoard
                        // 5 and Oshiya active, a placement is still allowed with 5 pieces on the
                        // board and refused with 6.
                        int oshiyaAdd = 0;
                        if (GambitManager.Instance.OshiyaGambit)
                            oshiyaAdd = 1;
                        //If the tile is a stock tile
                        if (tempTile.IsStock)
                        {
                            //whether or not the piece is from stock
                            if (m_CurrentPieceIsStock)
                            {
                                //If the tile is empty
                                if (tempTile.Piece == null)
                                {
                                    m_PreviousTile.Piece = null;
                                    m_Tile = tempTile;

                                    m_CurrentPiece.transform.parent = tempTile.PlaceToPutPieces;

                                    //Update piece state
                                    m_CurrentPiece.CurrentTile = tempTile;
                                    OnMovePieceFromStockToStock?.Invoke(m_CurrentPiece);
                                    OnMoveInBoardPlacement?.Invoke(m_CurrentPiece);
                                    m_CurrentPiece.InStock = tempTile.IsStock;
                                }
                                else
                                {
                                    // Stock to occupied stock swaps the two. The other piece
                                    // tweens to the source tile, and the InStock values are
                                    // exchanged through tempStock.
                                    DOTween.Kill(tempTile.Piece.transform);
                                    tempTile.Piece.transform.DOFollow(m_PreviousTile.PlaceToPutPieces, 0.1f);
                                    m_PreviousTile.Piece = tempTile.Piece;

                                    m_CurrentPiece.CurrentTile = tempTile;

                                    tempTile.Piece.CurrentTile = m_PreviousTile;
                                    bool tempStock = m_CurrentPiece.InStock;

                                    //If it isn't the same piece ( A swap )

                                    if (m_CurrentPiece != tempTile.Piece)
                                        OnSwitchPiecesInStock?.Invoke(tempTile.Piece, m_CurrentPiece);

                                    OnMoveInBoardPlacement?.Invoke(m_CurrentPiece);

                                    tempTile.Piece.transform.parent = m_PreviousTile.PlaceToPutPieces;
                                    m_CurrentPiece.InStock = tempTile.IsStock;
                                    m_PreviousTile.Piece.InStock = tempStock;
                                    tempTile.Piece = m_CurrentPiece;
                                    m_Tile = tempTile;

                                    m_CurrentPiece.transform.parent = tempTile.PlaceToPutPieces;
                                }
                            }
                            else
                            {
                                // A board piece dropped on a stock tile is refused and returns to
                                // its origin.
                                m_Tile = m_PreviousTile;
                                m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                            }
                        }
                        //If the tile isn't a stock tile
                        else
                        {
                            //If the piece is from stock
                            if (m_CurrentPieceIsStock)
                            {
                                //If there is another chesspiece located on the tile
                                if (tempTile.Piece != null)
                                {
                                    // A stock piece is refused on an occupied tile, on a tile that
                                    // cannot be landed on, or when the board is at its piece
                                    // limit.
                                    m_Tile = m_PreviousTile;
                                    m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                                }
                                else if(tempTile.CanBeLandedOn == false)
                                {
                                    m_Tile = m_PreviousTile;
                                    m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                                }
                                else if(BoardManager.Instance.GetPlayerPiecesInBoardCount() >= ChessDataManager.Instance.MaxPieceOnBoard + oshiyaAdd)
                                {
                                    m_Tile = m_PreviousTile;
                                    m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                                }
                                //If the tile is empty
                                else
                                {
                                    m_PreviousTile.Piece = null;
                                    m_Tile = tempTile;

                                    //A starting tile can have more than one starting piece
                                    if (tempTile.StartingPiece == null)
                                    {
                                        tempTile.StartingPiece = m_CurrentPiece;
                                    }
                                    //For this reason a piece can find its actual starting piece if it doesn't have one already
                                    else
                                        m_CurrentPiece.ShouldFindItsOwnStartingPiece = true;

                                    m_CurrentPiece.InStock = false;
                                    m_CurrentPiece.transform.parent = tempTile.PlaceToPutPieces;
                                    m_CurrentPiece.StartingTile = tempTile;
                                    m_CurrentPiece.CurrentTile = tempTile;
                                    // The piece is registered with PieceManager only when it
                                    // enters the board from stock, and first marks this as a
                                    // placement rather than a move.
                                    PieceManager.Instance.RegisterPiece(m_CurrentPiece);
                                    OnPlacePieceOnBoardInGame?.Invoke(m_CurrentPiece, m_Tile);

                                    first = true;
                                    m_CurrentPiece.OnPlaceOnBoardInGame?.Invoke();

                                    m_CurrentPiece.ShinyEffect();

                                    ShockWaveManager.Instance.StartWave(m_Tile.GetWaveBehaviour(), 0.4f, 0.15f);
                                    hasMoved = true;
                                }
                            }
                            //If the piece isn't from stock
                            else
                            {
                                // A board piece may only land on a SelectableTile; otherwise it
                                // returns to its origin.
                                if (tempTile.SelectableTile)
                                {
                                    //If the tile is empty
                                    if (tempTile.Piece == null)
                                    {
                                        m_PreviousTile.Piece = null;
                                        m_Tile = tempTile;

                                        m_CurrentPiece.transform.parent = tempTile.PlaceToPutPieces;
                                        m_CurrentPiece.CurrentTile = tempTile;
                                    }
                                    //If the tile is occupied by an enemy
                                    else
                                    {
                                        // Capture: the victim is marked dead, unregistered,
                                        // announced and removed from the enemy list. Destroy is
                                        // deferred by 0.6 s, so the effect calls on it below still
                                        // run. A stronger shockwave is used when PieceManager
                                        // reports no black pieces left.
                                        tempTile.Piece.IsDead = true;
                                        PieceManager.Instance.UnregisterPiece(tempTile.Piece);
                                        OnCapture?.Invoke(m_CurrentPiece, tempTile.Piece, tempTile);

                                        capture = true;

                                        EnemyManager.Instance.EnemyPieces.Remove(tempTile.Piece);
                                        tempTile.Piece.VisualEffect.Disappear(0.25f);
                                        tempTile.Piece.enabled = false;
                                        m_CurrentPiece.VisualEffect.CaptureEffect();

                                        if(PieceManager.Instance.GetBlackPieces().Count == 0)
                                        {
                                            ShockWaveManager.Instance.StartWave(tempTile.GetWaveBehaviour(), 0.7f);
                                        }
                                        else
                                        {
                                            ShockWaveManager.Instance.StartWave(tempTile.GetWaveBehaviour());
                                        }

                                        Destroy(tempTile.Piece.gameObject, 0.6f);

                                        AudioManager.Play(AudioEvents.PieceBreak, false, UnityEngine.Random.Range(0.8f, 1.1f), customVolume: 0.25f);
                                        StartCoroutine(CO_Shake(0.25f));

                                        tempTile.Piece.CaptureEffect();
                                        ChessDataManager.Instance.PiecesCaptured++;
                                        m_PreviousTile.Piece = null;
                                        tempTile.Piece = m_CurrentPiece;
                                        m_Tile = tempTile;
                                        m_CurrentPiece.transform.parent = tempTile.PlaceToPutPieces;
                                        m_CurrentPiece.CurrentTile = tempTile;
                                    }

                                    hasMoved = true;
                                }
                                else
                                {
                                    m_Tile = m_PreviousTile;
                                    m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Released over no tile: back to the origin tile.
                        m_Tile = m_PreviousTile;
                        m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                    }

                    // Only board pieces had highlights to hide.
                    if (!m_CurrentPieceIsStock)
                    {
                        foreach (var item in m_VisibleTiles)
                            item.HideMovement();

                        m_VisibleTiles.Clear();
                    }

                    #endregion

                    DOTween.Kill(m_CurrentPiece.transform);
                    // Every outcome, including a refused drop, tweens the piece to m_Tile and sets
                    // it as that tile's Piece.
                    m_CurrentPiece.transform.DOFollow(m_Tile.PlaceToPutPieces, 0.1f);

                    if (capture || first)
                        m_CurrentPiece.MoveAnimation();
                    else
                        m_CurrentPiece.ReleaseAnimation();

                    m_CurrentPiece.transform.DORotate(Vector3.zero, 0.1f);
                    m_Tile.Piece = m_CurrentPiece;

                    // Modified-tile reactions run for moves, and for stock placements only when
                    // SupplyBox is active.
                    if (!first || GambitManager.Instance.SupplyBox)
                    {
                        if (m_Tile.IsModified() && hasMoved)
                        {
                            OnMoveOnModifiedTile?.Invoke(m_Tile);                               
                        }
                        
                        // Eraser: a pawn landing on a modified tile resets it and skips the enemy
                        // turn. Unlike the event above, this does not require hasMoved.
                        if (GambitManager.Instance.EraserActivated && m_CurrentPiece.PieceHierarchy == PieceHierarchy.PAWN && m_Tile.IsModified())
                        {
                            m_Tile.TurnToDefault();
                            GambitManager.Instance.OnErased?.Invoke(m_CurrentPiece);
                            EnemyManager.Instance.SkipTurn();
                        }
                        
                    }
                    promoted = false;
                    // A white pawn that moved onto a white promotion end tile promotes unless
                    // CheckIfShouldSkipPromotion says to skip.
                    if (m_Tile.IsEnd && m_Tile.PromoteColor == PieceColor.WHITE && m_CurrentPiece.PieceHierarchy == PieceHierarchy.PAWN && hasMoved)
                    {
                        //Skip the promotion
                        if(CheckIfShouldSkipPromotion())
                        {
                            SkipPromotion();   
                        }
                        //Promote pawn to queen
                        else
                        {
                            if (GambitManager.Instance.AnarchistEnable)
                            {
                                Debug.Log("EVENT CALLED");
                                OnPawnPromotionAsMoved?.Invoke(m_CurrentPiece, m_Tile);
                            }
                            promoted = true;
                            Promotion();                          
                        }
                    }
                    else if (hasMoved)
                    {
                        // Promotion is allowed unless the NO_HERO strain is active and the piece's
                        // counter is 2. The component is only read when the strain is active.
                        bool noHeroAllowsPromotion = !(StrainManager.Instance.ActivatedStrain[Strain.NO_HERO]) || !(m_CurrentPiece.GetComponent<NoHeroStrainBehaviour>().Counter == 2);
                        // Excalibur: a king that moved (not placed) promotes if a neighbouring
                        // white piece is a king. With Anarchist enabled, any neighbouring white
                        // piece counts.
                        if(m_CurrentPiece.GetPieceType() == PieceType.KING && PromotionManager.Instance.ExcaliburGambitActivated && noHeroAllowsPromotion && !first)
                        {
                            promoted = false;
                            foreach (TileBehaviour t in m_Tile.GetNeighbourTiles())
                            {
                                if (t.Piece)
                                {
                                    if (t.Piece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
                                    {
                                        if (t.Piece.PieceColor == PieceColor.WHITE)
                                        {
                                            promoted = true;
                                            break;
                                        }
                                    }

                                }
                            }
                            if (promoted)
                            {
                                if(CheckIfShouldSkipPromotion())
                                {
                                    SkipPromotion();
                                }
                                else
                                {
                                    PromotionManager.Instance.OnReachEndTile?.Invoke();
                                    OnPromote?.Invoke(m_CurrentPiece, m_Tile);
                                    m_CurrentPiece.HighlightEffect();
                                    StartCoroutine(CO_Promotion(0.2f, m_CurrentPiece, m_Tile));
                                    PromotionManager.Instance.OnExcaliburGambit?.Invoke();
                                    if (GambitManager.Instance.AnarchistEnable)
                                    {
                                        OnPawnPromotionAsMoved?.Invoke(m_CurrentPiece, m_Tile);
                                    }
                                }
                            }
                            else
                            { 
                                OnMove?.Invoke(m_CurrentPiece, m_Tile);
                                m_CurrentPiece.OnMove?.Invoke();
                            }
                        }
                        else
                        {
                            OnMove?.Invoke(m_CurrentPiece, m_Tile);
                            m_CurrentPiece.OnMove?.Invoke();
                        }
                    }

                    // The landing tile's power receives both tiles and the piece; a stock
                    // placement triggers it only with SupplyBox.
                    if ((!first || GambitManager.Instance.SupplyBox) && hasMoved)
                    {
                        m_Tile.TilePower.TriggerPower(m_Tile, m_PreviousTile, m_CurrentPiece);
                        
                    }

                    if (hasMoved)
                    {
                        // OnHasPlayed is withheld for promotions and for a skydiver king
                        // placement, but the turn-ending event is raised for any move.
                        if (!((first && m_CurrentPiece.GetPieceType() == PieceType.KING && GambitManager.Instance.SkydiverActivated) || promoted))
                        {
                            OnHasPlayed?.Invoke();
                        }
                        OnPlayerMadeAnActionThatEndsItsTurn?.Invoke();
                    }

                    // Clears the held state so the next press starts fresh.
                    m_CurrentPiece = null;
                    m_PreviousTile = null;
                    m_Tile = null;
                    m_CurrentPieceIsStock = false;
                    m_FailToGetPiece = false;

                }

            }

            // Tile cursor follows the pointer only while no gambit is carried.
            if (m_CurrentGambit == null)
            {
                ShowCursor(hit_Tile);
            }

            if (ActiveControlType == ControlType.CLICK_TO_MOVE)
            {
                return;
            }

            if (m_CurrentPiece)
            {
                SmoothFollow(m_CurrentPiece.transform);
                FollowRotation(m_CurrentPiece.transform);
            }
        }

        /// <summary>
        /// Skips promotion only when no enemy pieces remain and none of the CEO, Rear or Anna
        /// promotion gambits is active.
        /// </summary>
        private bool CheckIfShouldSkipPromotion()
        {
            if (EnemyManager.Instance.EnemyPieces.Count == 0 && !PromotionManager.Instance.CEOGambitActivated && !PromotionManager.Instance.RearActivated && !PromotionManager.Instance.AnnaActivated)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the skip event; the piece stays as it is.
        /// </summary>
        private void SkipPromotion()
        {
            PromotionManager.Instance.OnSkipPromotionForRythm?.Invoke();
        }

        /// <summary>
        /// Delays the screen shake so it lands after the capture effects start.
        /// </summary>
        private IEnumerator CO_Shake(float delay)
        {
            yield return new WaitForSeconds(delay);
            Shaker.Instance.Shake(0.4f, 0.05f);
        }
        /// <summary>
        /// Pawn promotion: raises the end-tile event and highlights the piece, then the coroutine
        /// opens promotion after 0.2 s.
        /// </summary>
        private void Promotion()
        {
            PromotionManager.Instance.OnReachEndTile?.Invoke();
            m_CurrentPiece.HighlightEffect();
            StartCoroutine(CO_Promotion(0.2f, m_CurrentPiece, m_Tile));          
        }

        /// <summary>
        /// Method to handle the movmevent of chesspiece selected onBoardPlacement.
        /// </summary>
        /// <param name="cantMoveOutOfStock">Whether pieces can only be picked from and dropped on stock tiles.</param>
        private void HandleMovementInPiecePlacement(bool cantMoveOutOfStock = false)
        {
            // Same ray origin and depth as Update; any hit on mask 4096 blocks all piece input
            // this frame.
            Vector3 pos = PointerPosition;
            pos.z = -2;
            //Linecast from Pointer Position to forward until it hits ClickableObjects
            RaycastHit2D hit = Physics2D.Raycast(pos, Vector3.forward, 20f, 4096);
            if (hit.transform)
                return;

            //Drag & Drop or no second click
            bool notCickToMoveWaitingForSecondClick = ActiveControlType == ControlType.CLICK_TO_MOVE && m_WaitingForSecondClick_ChessPiece == false || ActiveControlType == ControlType.DRAG_AND_DROP || ControlSchemeManager.CurrentControlScheme == EControlScheme.Gamepad;

            //Linecast from Pointer Position to forward until it hits Chesspiece Layer
            RaycastHit2D hit_Piece = Physics2D.Raycast(pos, Vector3.forward, 20f, 256);
            //Linecast from Pointer Position to forward until it hits Tile Layer
            RaycastHit2D hit_Tile = Physics2D.Raycast(pos, Vector3.forward, 20f, 64);

            Debug.DrawRay(pos, Vector3.forward, Color.green);

            #region SELECTION PIECE

            //First click
            if (PointerDown && m_CurrentGambit == null && m_CurrentPiece == null && notCickToMoveWaitingForSecondClick)
            {

                //No piece is hit
                if (hit_Piece.transform == null)
                {
                    Debug.Log("Fail to Get Piece");
                    m_WaitingForSecondClick_ChessPiece = false;

                    m_FailToGetPiece = true;
                    return;
                }

                //No tile is hit
                if (hit_Tile.transform == null)
                {
                    Debug.Log("Fail to Get Tile");
                    m_WaitingForSecondClick_ChessPiece = false;

                    m_FailToGetPiece = true;
                    return;
                }


                //We can't select black pieces
                if (hit_Piece.transform.GetComponent<BasePieceBehaviour>().PieceColor == PieceColor.BLACK)
                {
                    m_WaitingForSecondClick_ChessPiece = false;
                    return;
                }
                //If the piece is not in stock and cantMoveOutOfStock is true we can't select it
                if (cantMoveOutOfStock && !hit_Piece.transform.GetComponent<BasePieceBehaviour>().InStock)
                {
                    
                    m_WaitingForSecondClick_ChessPiece = false;
                    return;
                }

                SelectPiece(hit_Piece, hit_Tile);
                if(m_CurrentPiece != null)
                    m_CurrentPiece.CurrentTile.ShowCurrentTile();

                if (m_CurrentPiece != null && ActiveControlType == ControlType.CLICK_TO_MOVE && ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
                    m_CurrentPiece.transform.DOLocalMove(m_CurrentPiece.transform.localPosition + Vector3.up * 0.3f, 0.25f).SetEase(Ease.OutBack);
            }
            //Click to move and gambit selected
            else if (PointerDown && m_CurrentGambit != null && ActiveControlType == ControlType.CLICK_TO_MOVE && m_CurrentPiece == null)
            {
                if (hit_Piece.transform != null && hit_Tile.transform != null)
                {
                    ForceRelease();
                    //We can't select black pieces
                    if (hit_Piece.transform.GetComponent<BasePieceBehaviour>().PieceColor == PieceColor.BLACK)
                    {
                        m_WaitingForSecondClick_ChessPiece = false;

                        return;
                    }
                    //If the piece is not in stock and cantMoveOutOfStock is true we can't select it
                    if (cantMoveOutOfStock && !hit_Piece.transform.GetComponent<BasePieceBehaviour>().InStock)
                    {
                        m_WaitingForSecondClick_ChessPiece = false;

                        return;   
                    }
                    SelectPiece(hit_Piece, hit_Tile);

                    if (m_CurrentPiece != null)
                        m_CurrentPiece.CurrentTile.ShowCurrentTile();

                    if (ActiveControlType == ControlType.CLICK_TO_MOVE && ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
                        m_CurrentPiece.transform.DOLocalMove(m_CurrentPiece.transform.localPosition + Vector3.up * 0.3f, 0.25f).SetEase(Ease.OutBack);

                    
                }
            }
            #endregion
            #region RELEASE PIECE
            else if (PointerUp)
            {
                // First release after a click-to-move pick arms the second click.
                if (ActiveControlType == ControlType.CLICK_TO_MOVE && ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad && m_WaitingForSecondClick_ChessPiece == false && m_CurrentPiece != null)
                {
                    m_WaitingForSecondClick_ChessPiece = true;
                    return;
                }
                m_WaitingForSecondClick_ChessPiece = false;

                //If no piece has been selected we do nothing
                if (m_FailToGetPiece)
                {
                    Debug.Log("Fail to Get Piece");
                    m_FailToGetPiece = false;
                    return;
                }

                //If the piece is null we do nothing
                if (m_CurrentPiece == null)
                {
                    Debug.Log("No Current Piece");
                    return;
                }

                m_CurrentPiece.CurrentTile.HideCurrentTile();

                // Until tutorial part 1 is done, only tutorial tiles accept a piece; other drops
                // go back to the origin.
                if (ChessDataManager.Instance.TutorialPart1Done == false && hit_Tile.transform)
                {
                    TileBehaviour temp = hit_Tile.transform.GetComponent<TileBehaviour>();
                    if (temp == null || !temp.IsTutorial)
                    {
                        if (m_CurrentPiece != null)
                        {
                            m_Tile = m_PreviousTile;
                            m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                        }
                        DOTween.Kill(m_CurrentPiece.transform);
                        m_CurrentPiece.transform.DOFollow(m_Tile.PlaceToPutPieces, 0.1f);
                        m_CurrentPiece.ReleaseAnimation();
                        m_CurrentPiece.transform.DORotate(Vector3.zero, 0.1f);

                        foreach (var item in m_VisibleTiles)
                            item.HideMovement();

                        m_VisibleTiles.Clear();

                        m_CurrentPiece = null;
                        m_PreviousTile = null;
                        m_Tile = null;
                        m_CurrentPieceIsStock = false;
                        m_FailToGetPiece = false;


                        return;
                    }
                }

                if (hit_Tile.transform)
                {
                    TileBehaviour tempTile = hit_Tile.transform.GetComponent<TileBehaviour>();

                    //If the tile is not in stock and cantMoveOutOfStock is true then we can't place the piece
                    if (cantMoveOutOfStock && !tempTile.IsStock)
                    {
                        m_Tile = m_PreviousTile;
                        m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                        ReleaseEffect();
                        return;
                    }

                    //The tile isn't occupied by another piece and we can place the piece on it we do it
                    if (tempTile.CanBeUsedForFormation)
                    {
                        //If the tile is empty
                        if (tempTile.Piece == null)
                        {
                            m_PreviousTile.Piece = null;
                            m_Tile = tempTile;

                            m_CurrentPiece.transform.parent = tempTile.PlaceToPutPieces;

                            //Update piece state
                            m_CurrentPiece.CurrentTile = tempTile;
                            // The event depends on the stock transition: stock to board raises
                            // OnPutPieceOnBoard, board to stock OnPutPieceInStock, stock to stock
                            // OnMovePieceFromStockToStock, and board to board none of the three.
                            if (m_CurrentPiece.InStock == true && tempTile.IsStock == false)
                                OnPutPieceOnBoard?.Invoke(m_CurrentPiece);
                            if (m_CurrentPiece.InStock == false && tempTile.IsStock == true)
                                OnPutPieceInStock?.Invoke(m_CurrentPiece);
                            if (m_CurrentPiece.InStock == true && tempTile.IsStock == true)
                                OnMovePieceFromStockToStock?.Invoke(m_CurrentPiece);
                            OnMoveInBoardPlacement?.Invoke(m_CurrentPiece);
                            m_CurrentPiece.InStock = tempTile.IsStock;
                        }
                        //If the tile is occpied by a chesspiece we switch them
                        else
                        {
                            // Occupied tile swap: the other piece tweens to the source tile, and
                            // the event depends on which side is in stock. Two board pieces raise
                            // only OnMoveInBoardPlacement.
                            DOTween.Kill(tempTile.Piece.transform);
                            tempTile.Piece.transform.DOFollow(m_PreviousTile.PlaceToPutPieces, 0.1f);
                            m_PreviousTile.Piece = tempTile.Piece;

                            m_CurrentPiece.CurrentTile = tempTile;

                            tempTile.Piece.CurrentTile = m_PreviousTile;
                            bool tempStock = m_CurrentPiece.InStock;
                            if (m_CurrentPiece.InStock && !tempTile.Piece.InStock)
                                OnSwitchPieceInStockNotInStock?.Invoke(m_CurrentPiece, tempTile.Piece);
                            else if (!m_CurrentPiece.InStock && tempTile.Piece.InStock)
                                OnSwitchPieceInStockNotInStock?.Invoke(tempTile.Piece, m_CurrentPiece);
                            else if (m_CurrentPiece.InStock && tempTile.Piece.InStock && m_CurrentPiece != tempTile.Piece)
                                OnSwitchPiecesInStock?.Invoke(tempTile.Piece, m_CurrentPiece);

                            OnMoveInBoardPlacement?.Invoke(m_CurrentPiece);

                            tempTile.Piece.transform.parent = m_PreviousTile.PlaceToPutPieces;
                            m_CurrentPiece.InStock = tempTile.IsStock;
                            // The displaced piece takes the held piece's old InStock value, and
                            // the held piece takes the target tile's.
                            m_PreviousTile.Piece.InStock = tempStock;
                            tempTile.Piece = m_CurrentPiece;
                            m_Tile = tempTile;

                            m_CurrentPiece.transform.parent = tempTile.PlaceToPutPieces;
                        }
                    }
                    //The tile isn't empty we cancel the release
                    else
                    {
                        // A tile that cannot be used for formation refuses the drop.
                        m_Tile = m_PreviousTile;
                        m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                    }
                }
                else
                {
                    m_Tile = m_PreviousTile;
                    m_CurrentPiece.transform.parent = m_Tile.PlaceToPutPieces;
                }

                // Applies the chosen m_Tile for every outcome above.
                ReleaseEffect();
            }
            #endregion

            #region CURSOR CHECK
            // In placement states the cursor skips tiles that cannot take a piece.
            ShowCursor(hit_Tile, true);
            #endregion

            #region PIECE FOLLOW POINTER
            // Only drag-and-drop makes the held object follow the pointer.
            if (ActiveControlType != ControlType.DRAG_AND_DROP)
            {
                return;
            }

            if (m_CurrentPiece)
            {
                SmoothFollow(m_CurrentPiece.transform);
                FollowRotation(m_CurrentPiece.transform);
                return;
            }
            else
            {
                if (m_CurrentGambit)
                {
                    SmoothFollow(m_CurrentGambit.transform);
                    FollowRotation(m_CurrentGambit.transform);
                }
            }
            #endregion
        }

        /// <summary>
        /// Needs m_Tile set. It tweens the piece onto that tile, records it as the tile's Piece and
        /// clears the held references. The stock and fail flags are left untouched.
        /// </summary>
        private void ReleaseEffect()
        {
            DOTween.Kill(m_CurrentPiece.transform);
            m_CurrentPiece.transform.DOFollow(m_Tile.PlaceToPutPieces, 0.1f);
            m_CurrentPiece.ReleaseAnimation();
            m_CurrentPiece.transform.DORotate(Vector3.zero, 0.1f);

            m_Tile.Piece = m_CurrentPiece;
            m_CurrentPiece = null;
            m_PreviousTile = null;
            m_Tile = null;

            AudioManager.Play(AudioEvents.DropChessPiece, false, UnityEngine.Random.Range(0.9f, 1.1f), customVolume: 0.1f);
        }
        /// <summary>
        /// Method to handle tile selection when modifying the tile stack in tile placement. Trigger an event to send the right information to GameManager.
        /// </summary>
        private void HandleTileSelection()
        {
            // Tile selection needs a press and a release on the same tile; dragging off before
            // releasing cancels it.
            Vector3 pos = PointerPosition;
            pos.z = -2;
            //Linecast from Pointer Position to forward until it hits Tile Layer
            RaycastHit2D hit = Physics2D.Raycast(pos, Vector3.forward, 20f, 64);

            //Pull button down no selected tile
            if (PointerDown)
            {
                if (hit.transform)
                {
                    m_Tile = hit.transform.GetComponent<TileBehaviour>();
                }
            }
            //Pull button up
            if (PointerUp)
            {
                //If a tile is hit
                if (hit.transform != null && m_Tile != null && hit.transform == m_Tile.transform)
                {
                    AudioManager.Play(AudioEvents.Pop);

                    TileBehaviour tile = hit.transform.GetComponent<TileBehaviour>();

                    // Stock tiles are not replaceable; only the cursor is updated.
                    if (tile.IsStock)
                    {
                        ShowCursor(hit);
                        return;
                    }

                    //If we click on a tile already modified we ask for confirmation
                    if (tile.IsModified())
                    {
                        CanPlace = false;
                        OnAskForConfirmation?.Invoke(tile);
                        return;
                    }
                    //Else we have a brand new tile so we can replace it
                    else
                    {
                        CanPlace = false;
                        ReplaceTile(tile);
                    }
                }
                // Skipped by the early returns above, so m_Tile stays set until the next press on
                // a tile overwrites it.
                m_Tile = null;
            }

            ShowCursor(hit);
        }

        /// <summary>
        /// Places the tile on a brand new one, or on one already modified once the player confirmed it, then back to the shop.
        /// </summary>
        public void ReplaceTile(TileBehaviour tile)
        {
            TileManager.Instance.ChangeTile(tile);
            OnPlaceTile?.Invoke();
            StartCoroutine(CO_Shop(3f));
        }

        private IEnumerator CO_Shop(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.Shop();
        }
        /// <summary>
        /// A piece is accepted only if the tile under the pointer holds it; that tile becomes
        /// m_PreviousTile. With no piece hit and none held, an empty tile matches and is stored
        /// too. The piece is unparented so pointer following moves it in world space. OnSelect is
        /// raised even when the result is null.
        /// </summary>
        private void SelectPiece(RaycastHit2D hit_Piece, RaycastHit2D hit_Tile)
        {
            if (hit_Piece.transform)
            {
                m_CurrentPiece = hit_Piece.transform.GetComponent<BasePieceBehaviour>();
            }
            //A tile on which we begin the drag is necessary for our system so if we don't have one we don't allow the drag'n'drop
            if (hit_Tile.transform && hit_Tile.transform.GetComponent<TileBehaviour>().Piece == m_CurrentPiece)
            {
                m_PreviousTile = hit_Tile.transform.GetComponent<TileBehaviour>();
            }
            else
                m_CurrentPiece = null;

            if (m_CurrentPiece)
            {
                AudioManager.Play(AudioEvents.TakePiece, false, UnityEngine.Random.Range(0.9f, 1.1f));
                m_CurrentPiece.SelectionAnimation();
                m_CurrentPiece.transform.parent = null;
            }

            OnSelect?.Invoke(m_CurrentPiece);
        }

        /// <summary>
        /// With ShowOnlyPlacementTile, an empty, unmodified tile that cannot take a piece gets no
        /// cursor. In placement states that means not usable for formation; in other states it
        /// means not able to be landed on. Occupied or modified tiles are always highlighted.
        /// </summary>
        void ShowCursor(RaycastHit2D hit_Tile, bool ShowOnlyPlacementTile = false)
        {
            if (ShowOnlyPlacementTile)
            {
                if (hit_Tile.transform)
                {
                    TileBehaviour l_TileBehaviour = hit_Tile.transform.GetComponent<TileBehaviour>();

                    bool result = false;
                    switch (GameManager.Instance.CurrentState)
                    {
                        case State.SHOP:
                        case State.BOARD_PLACEMENT:
                        case State.WHEEL_GAME:
                        case State.TILE_PLACEMENT:
                            result = !l_TileBehaviour.CanBeUsedForFormation && !l_TileBehaviour.Piece && !l_TileBehaviour.IsModified();
                            break;
                        default:
                            result = !l_TileBehaviour.CanBeLandedOn && !l_TileBehaviour.Piece && !l_TileBehaviour.IsModified();
                            break; 
                    }
     
                    if (result)
                    {
                        if (m_SelectedTile)
                            m_SelectedTile.DisableCursor();

                        m_SelectedTile = null;
                        return;
                    }
                    // The cursor changes only when the hovered tile changes, so EnableCursor runs
                    // once per hover.
                    if (l_TileBehaviour != m_SelectedTile)
                    {
                        if (m_SelectedTile)
                            m_SelectedTile.DisableCursor();

                        m_SelectedTile = l_TileBehaviour;
                        m_SelectedTile.EnableCursor();
                        return;
                    }
                }
                else
                {
                    if (m_SelectedTile)
                        m_SelectedTile.DisableCursor();

                    m_SelectedTile = null;
                    return;
                }
                    
            }
            else
            {
                if (hit_Tile.transform)
                {
                    TileBehaviour tempTile = hit_Tile.transform.GetComponent<TileBehaviour>();
                    if (tempTile != m_SelectedTile)
                    {
                        if (m_SelectedTile)
                            m_SelectedTile.DisableCursor();

                        m_SelectedTile = tempTile;
                        m_SelectedTile.EnableCursor();
                        return;
                    }
                }
                else
                {
                    if (m_SelectedTile)
                        m_SelectedTile.DisableCursor();

                    m_SelectedTile = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Keeps exactly one gambit place highlighted under the pointer, or none when the ray
        /// misses.
        /// </summary>
        private void ShowCursorGambit(RaycastHit2D hit)
        {
            if (hit.transform)
            {
                GambitPlaceBehaviour tempGambitPLace = hit.transform.GetComponent<GambitPlaceBehaviour>();
                if (tempGambitPLace != m_GambitPlace)
                {
                    if (m_GambitPlace)
                        m_GambitPlace.DisableCursor();

                    m_GambitPlace = tempGambitPLace;
                    m_GambitPlace.EnableCursor();
                }
            }
            else
            {
                if (m_GambitPlace)
                    m_GambitPlace.DisableCursor();

                m_GambitPlace = null;
            }
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Waits, switches the game to its promotion state, then hands the piece and tile to
        /// PromotionManager.
        /// </summary>
        IEnumerator CO_Promotion(float delay, BasePieceBehaviour piece, TileBehaviour tile)
        {
            yield return new WaitForSeconds(delay);
            GameManager.Instance.Promotion();
            PromotionManager.Instance.Initialize(piece, tile);
        }

        #endregion 

        #region LerpFollow & Rotation

        /// <summary>
        /// Places the object at z = -1 while eased toward the pointer. Vector3.Lerp clamps its
        /// factor to 1, so a long frame snaps it to the pointer instead of overshooting.
        /// </summary>
        private void SmoothFollow(Transform entity)
        {
            Vector3 targetPosition = PointerPosition;
            targetPosition.z = -1;
            entity.transform.position = Vector3.Lerp(entity.transform.position, targetPosition, m_FollowSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Tilts the object from its horizontal lag behind the pointer. For example, with the
        /// object at x = 1 and the pointer at x = 1.5, the smoothed delta settles at -0.5, which
        /// gives -10 degrees with the default amount of 20, clamped to ±60.
        /// </summary>
        private void FollowRotation(Transform entity)
        {
            Vector3 pointerPos = PointerPosition;
            pointerPos.z = 0;
            Vector3 movementDelta = entity.transform.position - pointerPos;
            m_MovementDelta = Vector3.Lerp(m_MovementDelta, movementDelta, 25 * Time.deltaTime);
            Vector3 movementRotation = m_MovementDelta * m_RotationAmount;
            m_RotationDelta = Vector3.Lerp(m_RotationDelta, movementRotation, m_RotationSpeed * Time.deltaTime);
            entity.transform.eulerAngles = new Vector3(entity.transform.eulerAngles.x, entity.transform.eulerAngles.y, Mathf.Clamp(m_RotationDelta.x, -60, 60));

        }

        #endregion 
    }
}
