/*
 * Moves a gamepad cursor (the `_testPointer` transform) over gameplay tiles and gambit places
 * using input from Rewired player 0, and hands focus to the Unity UI when the cursor leaves the
 * playfield. Update reads buttons that toggle a hold flag, snap back to the previous tile or
 * place, and cycle between areas, then calls TryNavigate. TryNavigate filters targets through
 * IsTileSelectable and IsPlaceSelectable and asks DirectionalPick for the best one in the stick
 * direction. The filters depend on GameManager's state and on whether SelectionManager holds a
 * piece or a gambit. TryFocusGameplayArea picks an entry target for a whole area.
 * GameplayObjectsCache supplies the static tile, piece, gambit and place lists that all of these
 * searches read.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sytavio.CHE.GameSpecific;
using Sytavio.Core;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class GamePadSelectionManager : SingletonMonoBehaviour<GamePadSelectionManager>
    {
        /// <summary>
        /// The transform whose position is the cursor. It is dereferenced with `!` from Awake
        /// onward, through UnFocus and the Position setter, so it must be assigned before this
        /// component wakes. Update also expects a SpriteRenderer on it.
        /// </summary>
        [SerializeField] public Transform? _testPointer;

        /// <summary>
        /// None means the cursor is not focused. Update then does nothing and Position reports the
        /// parked point.
        /// </summary>
        private GameplayArea CurrentArea { get; set; } = GameplayArea.None;

        private Player? _player;
        /// <summary>
        /// Player 0 is fetched on first use and cached.
        /// </summary>
        private Player Player => _player ??= ReInput.players.GetPlayer(0);
        /// <summary>
        /// Down and Up are one-frame edges set by the Held setter and cleared at the start of
        /// LateUpdate. A release made later in LateUpdate sets Up after that clear, so it stays
        /// true until the next LateUpdate.
        /// </summary>
        public bool Down { get; private set; }
        public bool Up { get; private set; }
        private bool _held;

        /// <summary>
        /// Only a real change raises an edge. Setting false to true sets Down, true to false sets
        /// Up, and assigning the current value does nothing.
        /// </summary>
        private bool Held
        {
            get => _held;
            set
            {
                if (_held == value)
                    return;

                if (value)
                    Down = true;
                else
                    Up = true;

                _held = value;
            }
        }

        public Vector3 Position
        {
            get
            {
                // While unfocused, this returns the same off-screen point that UnFocus parks the
                // pointer at.
                if (CurrentArea == GameplayArea.None)
                    return new Vector3(-30f, 0f, 0f);
                return _testPointer!.position;
            }
            set => _testPointer!.position = value;
        }

        public bool HasFocus => CurrentArea != GameplayArea.None;

        private TileBehaviour? _queuedTile;

        /// <summary>
        /// The handler is called once after subscribing so the current control scheme is applied
        /// immediately. UnFocus then parks the cursor and sets the area to None.
        /// </summary>
        private void Awake()
        {
            ControlSchemeManager.OnControlSchemeChanged += HandleControlSchemeChange;
            HandleControlSchemeChange(ControlSchemeManager.CurrentControlScheme);
            UnFocus();
        }

        /// <summary>
        /// Any control scheme change drops the hold, which raises Up if something was held.
        /// </summary>
        private void HandleControlSchemeChange(EControlScheme controlScheme)
        {
            Held = false;
        }

        /// <summary>
        /// Projects each behaviour to its world position in a new list, in the same order.
        /// </summary>
        private List<Vector3> GetPositions(IEnumerable<Behaviour> objects)
        {
            return objects.Select(tile => tile.transform.position).ToList();
        }

        private void Update()
        {
            // Nothing runs while unfocused, which also keeps CycleGameplayArea from reaching its
            // throwing None branch.
            if (CurrentArea == GameplayArea.None)
                return;

            if (Player.GetButtonDown(0))
            {
                Held = !Held;
            }

            // Snaps the cursor back to where the held piece or gambit came from and releases the
            // hold. If nothing is held, only the release happens.
            if (Player.GetButtonDown(1))
            {
                if (SelectionManager.Instance.CurrentPiece != null)
                    Position = SelectionManager.Instance.PreviousTile!.transform.position;
                else if (SelectionManager.Instance.CurrentGambit != null)
                    Position = SelectionManager.Instance.PreviousGambitPlace!.transform.position;

                Held = false;
            }

            // Button 4 cycles in reverse (toward Stock) and button 5 cycles forward (toward
            // Gambits).
            if (Player.GetButtonDown(4))
            {
                CycleGameplayArea(true);
            }
            
            if (Player.GetButtonDown(5))
            {
                CycleGameplayArea(false);
            }
            
            // Red marks the held state and green the free state. The SpriteRenderer is looked up
            // every frame.
            _testPointer!.GetComponent<SpriteRenderer>().color = Held ? Color.red : Color.green;

            TryNavigate();
        }

        private void TryNavigate()
        {
            // Nothing happens on frames without navigation input. `developerDebug` is read further
            // down.
            if (!DirectionalPick.TryGetNavigationInput(Player, out var direction, out var developerDebug))
                return;

            var selectableTiles = GetSelectableTiles();
            var selectableGambitPlaces = GetSelectableGambitPlaces();

            var allowed = new List<IGameplayTile>();
            allowed.AddRange(selectableTiles);
            allowed.AddRange(selectableGambitPlaces);

            var state = GameManager.Instance.CurrentState;
            // Unity object truthiness: true when a piece or a gambit is currently held.
            var doesHaveControllable = SelectionManager.Instance.CurrentPiece || SelectionManager.Instance.CurrentGambit;
            // When no target lies in the direction and nothing is held, the move may leave the
            // playfield for the UI. While holding, the move is simply ignored.
            if (!DirectionalPick.TryGetBestMatch(_testPointer!.position, direction, allowed, out var target))
            {
                if (!doesHaveControllable)
                {
                    InterruptNavigation(state, CurrentArea, direction);
                }
                return;
            }
            
            var areaChanged = target.Area != CurrentArea;
            // In developer debug mode, a held item cannot be carried across into another area.
            if (developerDebug && areaChanged && doesHaveControllable)
                return;
            
            var targetArea = target.Area;
            
            // Crossing areas empty-handed first gives the UI a chance to take focus. If it does,
            // the move is consumed and the cursor stays put.
            if (areaChanged && !doesHaveControllable)
            {
                if (InterruptNavigation(state, CurrentArea, direction))
                    return;
            }

            CurrentArea = targetArea;
            MoveCursor(target);
        }

        /// <summary>
        /// Returns true only when focus was handed to the UI, which tells the caller to stop. The
        /// direction counts as an axis when its dot product with that axis is above 0.5, roughly
        /// within 60 degrees. Left is tested first, then right, then down, and anything else is Up.
        /// For example, (-0.7, -0.7) gives Left even though it also passes the down test.
        /// </summary>
        private bool InterruptNavigation(State state, GameplayArea from, Vector3 direction)
        {
            var left = Vector3.Dot(direction, Vector3.left) > 0.5f;
            var right = Vector3.Dot(direction, Vector3.right) > 0.5f;
            var down = Vector3.Dot(direction, Vector3.down) > 0.5f;

            MoveDirection moveDirection =
                left ? MoveDirection.Left :
                right ? MoveDirection.Right :
                down ? MoveDirection.Down :
                MoveDirection.Up;

            // If the UI neighbour in that direction exists but is not interactable, focus stays in
            // gameplay.
            if (PreventInterrupt(moveDirection))
                return false;
            
            // Cases are tried in order and the first whose guard matches wins. In SHOP, moves from
            // Gambits go to the UI in any direction, while Board and Stock only do so for the
            // listed directions.
            switch (state)
            {
                case State.SHOP when from == GameplayArea.Board & right:
                    Debug.Log($"Focus Shop from Board");
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                case State.SHOP when from == GameplayArea.Gambits:
                    Debug.Log($"Focus Shop from Gambits");
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                case State.SHOP when from == GameplayArea.Board & down:
                    Debug.Log($"Focus Shop GO! from Gambits");
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                case State.SHOP when from == GameplayArea.Stock & down:
                    Debug.Log($"Focus Shop from Stock");
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                case State.BOARD_PLACEMENT when from == GameplayArea.Board & down:
                    Debug.Log($"Focus GO from Gambits");
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                case State.INGAME when from == GameplayArea.Board & down:
                    Debug.Log($"Focus SKip from Gambits");
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                case State.GACHAPON when from == GameplayArea.Gambits & left:
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                case State.WHEEL_GAME when from == GameplayArea.Stock & right:
                    ChangeFocusToUi(moveDirection);
                    return true;
                
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true only when the selected UI object has a NavigationFocusSelectable, that
        /// component reports a neighbour for the direction, and the neighbour is not interactable.
        /// A missing link at any step allows the interrupt.
        /// </summary>
        private bool PreventInterrupt(MoveDirection moveDirection)
        {
            var currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            if (!currentSelectedGameObject)
                return false;

            var navigationFocusSelectable = currentSelectedGameObject.GetComponent<NavigationFocusSelectable>();
            if (!navigationFocusSelectable)
                return false;

            var theoreticalNext = navigationFocusSelectable.GetTheoreticalNext(moveDirection);
            if (!theoreticalNext)
                return false;
            
            if (!theoreticalNext.interactable)
                return true;
            
            return false;
        }

        private void CycleGameplayArea(bool reverse)
        {
            // Forward steps Stock→Board→Gambits and reverse steps back, stopping at each end. A
            // step that lands on the current area is rejected by TryFocusGameplayArea because it
            // is the same area.
            var area = CurrentArea switch
            {
                GameplayArea.Stock => reverse ? GameplayArea.Stock : GameplayArea.Board,
                GameplayArea.Board => reverse ? GameplayArea.Stock : GameplayArea.Gambits,
                GameplayArea.Gambits => reverse ? GameplayArea.Board : GameplayArea.Gambits,
                _ => throw new ArgumentOutOfRangeException()
            };
            
            TryFocusGameplayArea(area);
        }

        private void LateUpdate()
        {
            Down = false;
            Up = false;

            // Drops the hold once SelectionManager no longer holds a piece or gambit, for example
            // after a placement.
            if (Held && !SelectionManager.Instance.CurrentPiece && !SelectionManager.Instance.CurrentGambit)
            {
                Held = false;
            }
        }

        private List<TileBehaviour> GetSelectableTiles()
        {
            return GameplayObjectsCache.Tiles
                .Where(IsTileSelectable)
                .ToList();
        }

        /// <summary>
        /// Holding a gambit excludes every tile. States not listed below leave every tile
        /// selectable.
        /// </summary>
        private bool IsTileSelectable(TileBehaviour tile)
        {
            if (SelectionManager.Instance.CurrentGambit)
                return false;
            
            var state = GameManager.Instance.CurrentState;
            var currentPiece = SelectionManager.Instance.CurrentPiece;
            var hasPiece = currentPiece != null;

            if (state == State.BOARD_PLACEMENT || state == State.SHOP)
            {
                // Stock tiles whose StockBlockBehaviour is active are never offered in these
                // states.
                if (tile.IsStock && tile.TryGetComponent<StockBlockBehaviour>(out var stock) && stock.IsActive)
                    return false;

                // With a piece in hand, formation tiles and stock tiles qualify. With no piece,
                // only modified or occupied tiles qualify, because every remaining path returns
                // false.
                if (hasPiece)
                {
                    if (!tile.CanBeUsedForFormation && !tile.IsStock)
                        return false;
                }
                else
                {
                    if (tile.IsModified() || tile.Piece)
                        return true;

                    if (!tile.CanBeUsedForFormation)
                        return false;

                    if (!tile.Piece)
                        return false;
                }
            }
            else if (state == State.INGAME)
            {
                if (hasPiece)
                {
                    // A piece from stock may land only on empty tiles that can be landed on. A
                    // piece already on the board may only move back to its previous tile or to
                    // tiles in SelectionManager's visible set.
                    if (currentPiece!.InStock)
                    {
                        if (!tile.CanBeLandedOn)
                            return false;

                        if (tile.Piece)
                            return false;
                    }
                    else
                    {
                        if (tile.IsStock)
                            return false;

                        if (SelectionManager.Instance.PreviousTile == tile)
                            return true;

                        if (!SelectionManager.Instance.VisibleTiles.Contains(tile))
                            return false;
                    }
                }
                else
                {
                    if (tile.IsModified())
                        return true;

                    if (!tile.Piece)
                        return false;
                }
            }
            else if (state == State.WHEEL_GAME)
            {
                // Only stock tiles are offered. Without a piece, only occupied stock tiles are.
                if (hasPiece)
                    return tile.IsStock;

                return tile.IsStock && tile.Piece != null;
            }
            else if (state == State.GACHAPON)
            {
                return false;
            }
            else if (state == State.TILE_PLACEMENT)
            {
                return !tile.IsStock;
            }

            return true;
        }

        private List<GambitPlaceBehaviour> GetSelectableGambitPlaces()
        {
            return GameplayObjectsCache.GambitPlaces
                .Where(IsPlaceSelectable)
                .ToList();
        }

        /// <summary>
        /// Holding a piece excludes every place, and so do the TILE_PLACEMENT and WHEEL_GAME
        /// states. Holding a gambit opens every place. Otherwise only places that currently have a
        /// gambit qualify.
        /// </summary>
        private bool IsPlaceSelectable(GambitPlaceBehaviour place)
        {
            if (SelectionManager.Instance.CurrentPiece)
                return false;

            var state = GameManager.Instance.CurrentState;
            if (state == State.TILE_PLACEMENT || state == State.WHEEL_GAME)
                return false;

            if (SelectionManager.Instance.CurrentGambit)
                return true;

            return place.CurrentGambit;
        }

        /// <summary>
        /// Returns true when the cursor was moved. Without `force`, focusing the current area does
        /// nothing. CurrentArea is set before the search, so a failed search or None still leaves
        /// that area as current, which is how UnFocus clears focus.
        /// </summary>
        public bool TryFocusGameplayArea(GameplayArea area, Vector3 center = default, Vector3 direction = default, bool force = false)
        {
            if (CurrentArea == area && !force)
                return false;
            
            DirectionalPick.Block();
            CurrentArea = area;

            // A queued tile overrides the area search and is consumed, whatever area was
            // requested.
            if (_queuedTile != null)
            {
                MoveCursor(_queuedTile);
                _queuedTile = null;
                return true;
            }

            var state = GameManager.Instance.CurrentState;
            var currentPiece = SelectionManager.Instance.CurrentPiece;
            bool isHolding = SelectionManager.Instance.CurrentGambit;
            IGameplayTile? target = null;

            // For Gambits, IsHolding means a piece is held; for the other areas it means a gambit
            // is held. Each search bails out when the wrong kind is held. A zero `center` means a
            // non-directional search, and converting to Vector2 drops z.
            var options = new SelectionOptions
            {
                IsHolding = area == GameplayArea.Gambits ? currentPiece : isHolding,
                HeldPiece = currentPiece,
                Origin = center,
                Direction = direction,
                IsDirectional = center != default
            };

            // None and any other unlisted area fall through to false.
            var targeted = area switch
            {
                GameplayArea.Stock => TryGetBestStockTile(state, currentPiece, options, out target),
                GameplayArea.Board => TryGetBestBoardTile(state, currentPiece, options, out target),
                GameplayArea.Gambits => TryGetBestGambitPlace(state, currentPiece, options, out target),
                _ => false
            };

            if (targeted && target != null)
            {
                CurrentArea = area;
                MoveCursor(target);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stock tiles are sorted by directional score when directional, then by distance to the
        /// board centre. A held piece takes the first empty stock tile and empty hands take the
        /// first occupied one. Otherwise the nearest stock tile is used. An empty list gives false.
        /// </summary>
        private bool TryGetBestStockTile(
            State state,
            BasePieceBehaviour? currentPiece,
            SelectionOptions options,
            out IGameplayTile? tile)
        {
            tile = null;

            if (options.IsHolding)
                return false;

            // In INGAME, a piece already on the board cannot be sent back to stock.
            if (state == State.INGAME && currentPiece && !currentPiece!.InStock)
                return false;

            var targets = GameplayObjectsCache.Tiles
                .Where(a => a.IsStock)
                .OrderBy(e => options.IsDirectional ? DirectionalPick.Score(e, options.Origin, options.Direction) : 0)
                .ThenBy(f => (f.transform.position - BoardManager.Instance.BoardCenter).sqrMagnitude)
                .ToList();

            if (!targets.Any())
                return false;

            if (currentPiece)
            {
                var availableStock = targets.FirstOrDefault(g => !g.Piece);
                if (availableStock != null)
                {
                    tile = availableStock;
                    return true;
                }
            }
            else
            {
                var occupiedStock = targets.FirstOrDefault(i => i.Piece);
                if (occupiedStock != null)
                {
                    tile = occupiedStock;
                    return true;
                }
            }

            tile = targets.FirstOrDefault()!;
            return tile is TileBehaviour;
        }

        private bool TryGetBestBoardTile(
            State state,
            BasePieceBehaviour? currentPiece,
            SelectionOptions options,
            out IGameplayTile? tile)
        {
            // Lower ranks sort first. With empty hands the order is occupied non-black board tiles
            // (0), black (1), empty board (2), occupied stock (3), then empty stock (4).
            int RankOccupied(TileBehaviour candidate)
            {
                if (candidate.IsStock && !candidate.Piece)
                    return 4;

                if (candidate.IsStock && candidate.Piece)
                    return 3;

                if (!candidate.Piece)
                    return 2;

                if (candidate.Piece.PieceColor == PieceColor.BLACK)
                    return 1;

                return 0;
            }

            // Empty board tiles, and pieces that are neither black nor white, rank 0, then white 1
            // and black 2. The stock ranks never apply because IsTargetableTile drops stock tiles.
            int RankFree(TileBehaviour candidate)
            {
                if (candidate.IsStock && candidate.Piece)
                    return 4;

                if (candidate.IsStock && !candidate.Piece)
                    return 3;

                if (candidate.Piece && candidate.Piece.PieceColor == PieceColor.BLACK)
                    return 2;

                if (candidate.Piece && candidate.Piece.PieceColor == PieceColor.WHITE)
                    return 1;

                return 0;
            }

            bool IsTargetableTile(TileBehaviour candidate)
            {
                if (candidate.IsStock)
                    return false;

                // During placement and shop, formation tiles count. In other states, tiles that
                // can be landed on count.
                if (state == State.BOARD_PLACEMENT || state == State.SHOP)
                    return candidate.CanBeUsedForFormation;

                return candidate.CanBeLandedOn;
            }

            // A directional search measures squared 2D distance from the origin. Otherwise it
            // measures squared distance from the board centre, which the final tie-break also
            // uses.
            float DistanceScore(TileBehaviour candidate)
            {
                return options.IsDirectional
                    ? ((Vector2) candidate.transform.position - options.Origin).sqrMagnitude
                    : (candidate.transform.position - BoardManager.Instance.BoardCenter).sqrMagnitude;
            }

            tile = null;

            if (options.IsHolding)
                return false;

            if (currentPiece)
            {
                var targets = GameplayObjectsCache.Tiles
                    .Where(IsTargetableTile)
                    .ToList();

                // A piece already on the board always returns to its previous tile. If that is
                // null, the search fails.
                if (!currentPiece!.InStock)
                    tile = SelectionManager.Instance.PreviousTile;
                else
                {
                    var freeBoardTile = targets
                        .OrderBy(RankFree)
                        .ThenBy(DistanceScore)
                        .ThenBy(f => (f.transform.position - BoardManager.Instance.BoardCenter).sqrMagnitude)
                        .FirstOrDefault();

                    tile = freeBoardTile;
                }

                return tile != null;
            }
            else
            {
                // The empty-handed search ranks every cached tile, stock tiles included, with no
                // state filter.
                var occupiedBoardTile =
                    GameplayObjectsCache.Tiles
                        .OrderBy(RankOccupied)
                        .ThenBy(DistanceScore)
                        .ThenBy(g => (g.transform.position - BoardManager.Instance.BoardCenter).sqrMagnitude)
                        .FirstOrDefault();

                tile = occupiedBoardTile;
                return tile != null;
            }
        }

        private bool TryGetBestGambitPlace(
            State state,
            BasePieceBehaviour? currentPiece,
            SelectionOptions options,
            out IGameplayTile? place)
        {
            // Unoccupied places rank 1, so occupied places come first. Ties are broken by distance
            // to the origin or to the gambit places centre.
            int RankFree(GambitPlaceBehaviour candidate)
            {
                if (!candidate.IsOccupied)
                    return 1;

                return 0;
            }

            place = null;

            if (currentPiece)
                return false;
            
            var occupiedFirstBoardTiles = GameplayObjectsCache.GambitPlaces
                .OrderBy(RankFree)
                .ThenBy(a => options.IsDirectional ? ((Vector2) a.transform.position - options.Origin).sqrMagnitude : (a.transform.position - GambitManager.Instance.GambitPlacesCenter).sqrMagnitude)
                .ToList();

            place = occupiedFirstBoardTiles.FirstOrDefault();
            return place != null;
        }

        /// <summary>
        /// Only moves the pointer. Callers set CurrentArea themselves.
        /// </summary>
        private void MoveCursor(IGameplayTile target)
        {
            _testPointer!.position = target.Position;
        }

        /// <summary>
        /// Parks the pointer off-screen, releases the hold, and forces the area to None so Update
        /// stops reading input.
        /// </summary>
        public void UnFocus()
        {
            Position = new Vector3(-30f, 0f, 0f);
            Held = false;
            TryFocusGameplayArea(GameplayArea.None, force: true);
        }

        /// <summary>
        /// Forced, so calling it while already on the Board still re-picks a target.
        /// </summary>
        public void FocusBoard()
        {
            TryFocusGameplayArea(GameplayArea.Board, force: true);
        }

        public void FocusGambits()
        {
            TryFocusGameplayArea(GameplayArea.Gambits, force: true);
        }

        /// <summary>
        /// Leaves gameplay focus first, then sends a move event in the same direction to the
        /// currently selected UI object, so the EventSystem's own navigation continues from it. If
        /// nothing is selected, focus is only dropped.
        /// </summary>
        private void ChangeFocusToUi(MoveDirection moveDirection)
        {
            UnFocus();

            var currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            if (currentSelectedGameObject == null)
                return;

            var data = new AxisEventData(EventSystem.current)
            {
                moveDir = moveDirection
            };

            ExecuteEvents.Execute(
                currentSelectedGameObject,
                data,
                ExecuteEvents.moveHandler
            );
        }

        /// <summary>
        /// Used by the next TryFocusGameplayArea call that gets past its same-area check, which
        /// then clears it.
        /// </summary>
        public void QueueSelection(TileBehaviour tile)
        {
            _queuedTile = tile;
        }

        /// <summary>
        /// Origin and Direction are 2D. IsDirectional is set whenever the caller passed a non-zero
        /// centre.
        /// </summary>
        struct SelectionOptions
        {
            public bool IsDirectional;
            public bool IsHolding;
            public Vector2 Origin;
            public BasePieceBehaviour? HeldPiece;
            public Vector2 Direction;
        }
    }

    /// <summary>
    /// Static registries that the selection searches read.
    /// </summary>
    public static class GameplayObjectsCache
    {
        /// <summary>
        /// Runs at subsystem registration, so each play session starts with empty lists even when
        /// statics survive between sessions.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Init()
        {
            Tiles = new List<TileBehaviour>();
            Pieces = new List<BasePieceBehaviour>();
            Gambits = new List<GambitBehaviour>();
            GambitPlaces = new List<GambitPlaceBehaviour>();
        }
        public static List<TileBehaviour> Tiles { get; private set; }
        public static List<BasePieceBehaviour> Pieces { get; private set; }
        public static List<GambitBehaviour> Gambits { get; private set; }
        public static List<GambitPlaceBehaviour> GambitPlaces { get; private set; }
        
        /// <summary>
        /// Publish appends without a duplicate check, so publishing twice leaves two entries.
        /// List.Remove in Unpublish removes only the first match.
        /// </summary>
        public static void Publish(TileBehaviour tile) => Tiles.Add(tile);
        public static void Unpublish(TileBehaviour tile) => Tiles.Remove(tile);
        public static void Publish(BasePieceBehaviour piece) => Pieces.Add(piece);
        public static void Unpublish(BasePieceBehaviour piece) => Pieces.Remove(piece);
        public static void Publish(GambitBehaviour gambit) => Gambits.Add(gambit);
        public static void Unpublish(GambitBehaviour gambit) => Gambits.Remove(gambit);
        public static void Publish(GambitPlaceBehaviour place) => GambitPlaces.Add(place);
        public static void Unpublish(GambitPlaceBehaviour place) => GambitPlaces.Remove(place);
    }
}
