/*
 * Keeps the player's stock, a row of tile slots that holds spare white pieces, in step with the
 * selection system, and slides the stock panel on and off screen with DOTween as the game state
 * changes. Start subscribes to the GameManager, SelectionManager, InterfaceManager and
 * ChaosModeManager events, and OnDestroy removes the same handlers. The Pieces array records which
 * piece sits in which Places slot; the selection handlers update it after a 0.01 s coroutine wait,
 * and most of them read the piece actually parented under a slot. AddPiece creates new pieces in
 * the first free stock slot or on the first free board tile, applies gold, phantom and glitch
 * modifiers, and raises OnEarnPiece. The count queries treat slots locked by the stock-lock strain
 * as filled.
 */
#region Imports

using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Sytavio.CHE
{
    public class StockManager : Core.SingletonMonoBehaviour<StockManager>
    {
        #region Properties
        /// <summary>
        /// Stock slots in index order; when the stock-lock strain is active, the last
        /// StockBlockCount slots are the locked ones, and Pieces uses the same indices.
        /// </summary>
        [SerializeField][Space(5f)] private TileBehaviour[] m_Places = default;
        public TileBehaviour[] Places { get => m_Places; set => m_Places = value; }
        /// <summary>
        /// Parallel to m_Places: Pieces[i] is the piece recorded for Places[i], or null. It is
        /// replaced by a fresh array sized to Places.Length in Start, on LOSE or RESULT, in Reset
        /// and in RecomputePiecesInStock, so any serialized contents are discarded.
        /// </summary>
        [SerializeField] BasePieceBehaviour[] m_Pieces = default;
        public BasePieceBehaviour[] Pieces { get => m_Pieces; set => m_Pieces = value; }
        [SerializeField] private Transform m_HiddenPlace = default;
        [SerializeField] private SpriteRenderer m_FrontSprite = default;
        [SerializeField] private Transform m_VisiblePlace = default;
        [SerializeField] private Transform m_VisiblePlace_Boss = default;
        /// <summary>
        /// The transform that every show and hide tween moves; the hidden and visible places only
        /// supply target local positions.
        /// </summary>
        [SerializeField] private Transform m_Stock = default;
        /// <summary>
        /// Indexed by BoardManager.ColumnAdded when entering the shop, so it needs at least
        /// ColumnAdded + 1 entries.
        /// </summary>
        [SerializeField] float[] m_ShopPositions = default;
        [SerializeField] GameObject m_Chains = default;
        #endregion

        #region Events 
        /// <summary>
        /// Raised with the piece type each time an AddPiece call actually creates a piece.
        /// </summary>
        public Action<PieceType> OnEarnPiece;
        public Action OnUpdateStock;

        #endregion


        #region Methods
        private void Start()
        {
            // Sizing Pieces here keeps its length equal to the slot count before any selection
            // event can index into it.
            Pieces = new BasePieceBehaviour[Places.Length];
            Core.GameManager.Instance.onStateChanged += Behave;
            Core.GameManager.Instance.OnBackToMenuFromPause += _HideStockCompletely;

            // Each selection handler only starts a coroutine, so the bookkeeping runs after a
            // short wait rather than inside the event call.
            SelectionManager.Instance.OnPutPieceInStock += PiecePutInStock;
            SelectionManager.Instance.OnPutPieceOnBoard += PiecePutOnBoard;
            SelectionManager.Instance.OnMovePieceFromStockToStock += MovePieceOnStock;
            SelectionManager.Instance.OnSwitchPieceInStockNotInStock += SwitchPiecesInStockNotInStock;
            SelectionManager.Instance.OnSwitchPiecesInStock += SwitchPiecesInStock;

            Core.InterfaceManager.Instance.OnQuickRestart += _HideStockCompletely;

            ChaosModeManager.Instance.OnStartChaosMode += ShowChaosAmbiance;
            ChaosModeManager.Instance.OnEndChaosMode += RemoveChaosAmbiance;
        }

        private void OnDestroy()
        {
            // Destroyed Unity objects compare as false, so managers already torn down are skipped
            // instead of being dereferenced.
            if (Core.GameManager.Instance)
            {
                Core.GameManager.Instance.OnBackToMenuFromPause -= _HideStockCompletely;
                Core.GameManager.Instance.onStateChanged -= Behave;
            }
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPutPieceInStock -= PiecePutInStock;
                SelectionManager.Instance.OnPutPieceOnBoard -= PiecePutOnBoard;
                SelectionManager.Instance.OnMovePieceFromStockToStock -= MovePieceOnStock;
                SelectionManager.Instance.OnSwitchPieceInStockNotInStock -= SwitchPiecesInStockNotInStock;
                SelectionManager.Instance.OnSwitchPiecesInStock -= SwitchPiecesInStock;

            }
            if (Core.InterfaceManager.Instance)
            {
                Core.InterfaceManager.Instance.OnQuickRestart -= _HideStockCompletely;
            }
            if (ChaosModeManager.Instance)
            {
                ChaosModeManager.Instance.OnStartChaosMode -= ShowChaosAmbiance;
                ChaosModeManager.Instance.OnEndChaosMode -= RemoveChaosAmbiance;
            }
        }

        private void ShowChaosAmbiance()
        {
            // Chaos mode moves the stock to x = -10.5 in its parent's local space after 0.5 s,
            // ignoring the visible places.
            ShowStockChaos(0.5f, -10.5f);
        }
        private void RemoveChaosAmbiance()
        {
            // Ending chaos mode returns the stock to its visible place (the boss place on boss
            // levels) with no delay and no offset.
            ShowStock(0, 0);
        }

        private void Behave(Core.State state)
        {
            // Any change coming out of PAUSE or RUN_INFO is ignored, including the unhighlight at
            // the end, so resuming does not replay stock moves or chain toggles.
            if (Core.GameManager.Instance.PreviousState == Core.State.PAUSE) return;
            if (Core.GameManager.Instance.PreviousState == Core.State.RUN_INFO) return;
            if (state == Core.State.INGAME)
            {
                // Chains are only set when INGAME is entered from board placement or a loaded run;
                // they follow whether the boss has a portal.
                if (Core.GameManager.Instance.PreviousState == Core.State.BOARD_PLACEMENT || Core.GameManager.Instance.PreviousState == Core.State.LOAD_RUN)
                {
                    if (BossManager.Instance.Portal) m_Chains.SetActive(true);
                    else m_Chains.SetActive(false);
                }
            }
            // This check is separate from the chain below, so chains are hidden on every entry
            // into BOARD_PLACEMENT whichever branch runs next.
            if (state == Core.State.BOARD_PLACEMENT) m_Chains.SetActive(false);
            // The first placement of a level (not from the shop or a loaded run) shows the stock
            // after a 3 s delay.
            if (state == Core.State.BOARD_PLACEMENT && Core.GameManager.Instance.PreviousState != Core.State.SHOP && Core.GameManager.Instance.PreviousState != Core.State.LOAD_RUN)
            {
                ShowStock(3, 0);
            }
            else if (state == Core.State.SHOP && Core.GameManager.Instance.PreviousState == Core.State.WIN )
            {
                // From WIN into the shop the stock is shifted right by the shop offset for the
                // current column count; shop = true forces the normal visible place even on boss
                // levels. For example, ColumnAdded = 1 uses m_ShopPositions[1].
                ShowStock(.2f, m_ShopPositions[BoardManager.Instance.ColumnAdded], true);
            }
            else if (state == Core.State.SHOP && Core.GameManager.Instance.PreviousState == Core.State.LOAD_RUN)
            {
                ShowStock(.2f, m_ShopPositions[BoardManager.Instance.ColumnAdded], true);
            }
            else if (state == Core.State.BOARD_PLACEMENT && Core.GameManager.Instance.PreviousState == Core.State.SHOP)
            {
                // Back from the shop to placement, the stock returns to its unshifted visible
                // place at once.
                ShowStock(0);
            }
            else if (state == Core.State.LOSE || state == Core.State.RESULT)
            {
                // Only LOSE destroys the stocked piece objects; on RESULT they are merely dropped
                // from the new empty array.
                if (state == Core.State.LOSE)
                {
                    foreach (var item in Pieces)
                    {
                        if (item != null) Destroy(item.gameObject);
                    }
                }
                Pieces = new BasePieceBehaviour[Places.Length];
                // Hidden with no delay in both cases.
                HideStockCompletely(0);
                if (BossManager.Instance.Portal) m_Chains.SetActive(false);
            }
            else if (state == Core.State.WHEEL_GAME)
            {
                // The wheel game raises the front sprite above other sprites; leaving WHEEL_GAME
                // lowers it by the same amount below.
                Highlight();
            }
            else if (state == Core.State.WIN)
            {
                m_Chains.SetActive(false);
            }
            // Runs after the branches above for any state, so the +100 from Highlight is undone
            // once the state after WHEEL_GAME arrives, unless that change is skipped by the early
            // returns.
            if (Core.GameManager.Instance.PreviousState == Core.State.WHEEL_GAME) UnHighlight();
        }

        private void Highlight()
        {
            // Adds exactly what UnHighlight subtracts, so the two calls must stay paired or the
            // order drifts by 100 each time.
            m_FrontSprite.sortingOrder = m_FrontSprite.sortingOrder + 100;
        }
        private void UnHighlight()
        {
            m_FrontSprite.sortingOrder = m_FrontSprite.sortingOrder - 100;
        }

        private void HideStockCompletely(float delay)
        {
            // Killing running tweens first stops an earlier show or hide from still moving the
            // stock against this one.
            m_Stock.DOKill();
            m_Stock.DOLocalMove(m_HiddenPlace.localPosition, 0.65f).SetEase(Ease.OutElastic).SetDelay(delay);
        }

        /// <summary>
        /// Parameterless form, so it can be subscribed to events that pass no arguments.
        /// </summary>
        private void _HideStockCompletely()
        {
            m_Stock.DOKill();
            m_Stock.DOLocalMove(m_HiddenPlace.localPosition, 0.65f).SetEase(Ease.OutElastic);
        }

        public void ShowStock(float delay = 0, float offset = 0, bool shop = false)
        {
            m_Stock.DOKill();
            // Boss levels use a separate visible place unless shop is true; the offset is added
            // along the local x axis.
            if (ChessDataManager.Instance.IsBossLevel && !shop) m_Stock.DOLocalMove(m_VisiblePlace_Boss.localPosition + Vector3.right * offset, 1).SetEase(Ease.OutElastic).SetDelay(delay);
            else m_Stock.DOLocalMove(m_VisiblePlace.localPosition + Vector3.right * offset, 1).SetEase(Ease.OutElastic).SetDelay(delay);

            // With the lock strain active, the last StockBlockCount places get their block
            // initialized, otherwise disabled. For example, 6 places and a count of 2 touch places
            // 4 and 5. Those places must carry a StockBlockBehaviour.
            if (StrainManager.Instance.ActivatedStrain[Strain.LOCKS_STOCK])
            {
                for (int i = 0; i < StrainManager.Instance.StockBlockCount; i++)
                {
                    m_Places[m_Places.Length - StrainManager.Instance.StockBlockCount + i].GetComponent<StockBlockBehaviour>().Initialize();
                }
            }
            else
            {
                for (int i = 0; i < StrainManager.Instance.StockBlockCount; i++)
                {
                    m_Places[m_Places.Length - StrainManager.Instance.StockBlockCount + i].GetComponent<StockBlockBehaviour>().Disable();
                }
            }
        }

        public void ShowStockChaos(float delay = 0, float offset = 0, bool shop = false)
        {
            m_Stock.DOKill();
            // The target is the offset alone on the x axis, not relative to any visible place.
            m_Stock.DOLocalMove(Vector3.right * offset, 0.65f).SetEase(Ease.OutElastic).SetDelay(delay);
        }

        private void SwitchPiecesInStock(BasePieceBehaviour piece_1, BasePieceBehaviour piece_2) => StartCoroutine(CO_SwitchPiecesInStock(piece_1, piece_2));

        private IEnumerator CO_SwitchPiecesInStock(BasePieceBehaviour piece1, BasePieceBehaviour piece2)
        {
            yield return new WaitForSeconds(0.01f);
            int ind_1 = -1;
            int ind_2 = -1;
            // Finds the slots recording the two pieces; both must be in Pieces, because an index
            // left at -1 is then used to write into the array.
            for (int i = 0; i < Places.Length; i++)
            {
                if (Pieces[i] == piece1) ind_1 = i;
                else if (Pieces[i] == piece2) ind_2 = i;
            }
            // Swaps the two records without touching the piece objects or their parents.
            Pieces[ind_1] = piece2;
            Pieces[ind_2] = piece1;
        }

        private void SwitchPiecesInStockNotInStock(BasePieceBehaviour pieceToGoOnBoard, BasePieceBehaviour pieceToGoInStock) => StartCoroutine(CO_SwitchPiecesInStockNotInStock(pieceToGoOnBoard, pieceToGoInStock));

        private IEnumerator CO_SwitchPiecesInStockNotInStock(BasePieceBehaviour pieceToGoOnBoard, BasePieceBehaviour pieceToGoInStock)
        {
            yield return new WaitForSeconds(0.01f);
            for (int i = 0; i < Places.Length; i++)
            {
                // The slot that held the piece leaving for the board now records the piece coming
                // from the board; nothing else changes.
                if (Pieces[i] == pieceToGoOnBoard) Pieces[i] = pieceToGoInStock;
            }
        }

        private void MovePieceOnStock(BasePieceBehaviour piece) => StartCoroutine(CO_MovePieceFromStockToStock(piece));
        private IEnumerator CO_MovePieceFromStockToStock(BasePieceBehaviour piece)
        {
            yield return new WaitForSeconds(0.01f);
            for (int i = 0; i < Places.Length; i++)
            {
                if (Pieces[i] == piece)
                {
                    // The old record is cleared only when no piece is left parented under that
                    // slot, so a slot still holding a piece keeps its entry.
                    if (Places[i].GetComponentInChildren<BasePieceBehaviour>() == null) Pieces[i] = null;
                }
            }
            // Re-records the piece at whatever slot it is now parented under, with no further
            // wait.
            StartCoroutine(CO_PutPieceInStock(piece, 0f));
        }
        private void PiecePutOnBoard(BasePieceBehaviour piece) => StartCoroutine(CO_PutPieceOnBoard(piece));
        private IEnumerator CO_PutPieceOnBoard(BasePieceBehaviour piece)
        {
            yield return new WaitForSeconds(0.01f);
            for (int i = 0; i < Places.Length; i++)
            {
                // Clears every slot that recorded this piece.
                if (Pieces[i] == piece) Pieces[i] = null;
            }
        }
        private void PiecePutInStock(BasePieceBehaviour piece) => StartCoroutine(CO_PutPieceInStock(piece));
        private IEnumerator CO_PutPieceInStock(BasePieceBehaviour piece, float delay = 0.01f)
        {
            yield return new WaitForSeconds(delay);
            for (int i = 0; i < Places.Length; i++)
            {
                // The slot is found by where the piece is parented, not by any index in the event;
                // if the piece sits under no slot, Pieces is unchanged.
                if (Places[i].GetComponentInChildren<BasePieceBehaviour>() == piece)
                {
                    Pieces[i] = piece;
                }
            }
        }

        public void AddPiece(PieceType type, Vector3 position, bool isGolden = false, bool backFromPat = false, bool isPhantom = false, bool goOnBoard = false)
        {
            BasePieceBehaviour piece = null;
            // Scans board columns and then rows from their lower bounds and takes the first tile
            // that can be landed on, is unoccupied and is active; the outer condition on piece
            // stops the scan, since break only leaves the inner loop.
            if (goOnBoard)
            {
                var board = Core.SingletonMonoBehaviour<BoardManager>.Instance.Board;
                var xUpper = board.GetUpperBound(0);
                var yUpper = board.GetUpperBound(1);
                for (int i = board.GetLowerBound(0); i <= xUpper && piece == null; i++)
                {
                    for (int j = board.GetLowerBound(1); j <= yUpper; j++)
                    {
                        var tile = board[i, j];
                        if (tile.CanBeLandedOn && !tile.IsOccupied && tile.gameObject.activeInHierarchy)
                        {
                            piece = PreparePiece(type, position, isGolden, backFromPat, isPhantom, tile.PlaceToPutPieces);
                            piece.CurrentTile = tile;
                            tile.Piece = piece;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Takes the first slot with no child piece.
                for (int i = 0; i < Places.Length; i++)
                {
                    if (Places[i].GetComponentInChildren<BasePieceBehaviour>() == null)
                    {
                        var block = Places[i].GetComponent<StockBlockBehaviour>();
                        // If that first free slot is an active lock, the method returns with
                        // nothing created and no event raised.
                        if (block != null && block.IsActive) return;
                        piece = PreparePiece(type, position, isGolden, backFromPat, isPhantom, Places[i].PlaceToPutPieces);
                        piece.InStock = true;
                        Pieces[i] = piece;
                        piece.CurrentTile = Places[i];
                        Places[i].Piece = piece;
                        break;
                    }
                }
            }

            // No free tile or slot was found, so nothing is created, animated or announced.
            if (piece == null)
            {
                return;
            }

            // The piece spawns at the given world position and is tweened to follow its tile's
            // anchor after 0.4 s, taking 0.2 s.
            if (Core.GameManager.Instance.CurrentState != Core.State.WHEEL_GAME) piece.ChangeOrderEffect(.6f);
            piece.transform.DOFollow(piece.CurrentTile.PlaceToPutPieces, 0.2f).SetDelay(0.4f);
            OnEarnPiece?.Invoke(piece.GetPieceType());
        }

        private BasePieceBehaviour PreparePiece(PieceType type, Vector3 position, bool isGolden, bool backFromPat, bool isPhantom, Transform placeToPutPiece)
        {
            // Spawned at the given world position as a child of the anchor; the apparition
            // effect's auto-start is turned off here.
            BasePieceBehaviour piece = Instantiate(Core.SingletonMonoBehaviour<Library>.Instance.GetPiece(type, PieceColor.WHITE), position, Quaternion.identity, placeToPutPiece);
            var launchAnimation = piece.GetComponent<PieceApparitionEffect>();
            launchAnimation.LaunchAnimationAtStart = false;
            piece.Modifier.IsGolden = isGolden;
            // Marks a druid conversion so at most one druid roll changes the piece. An explicit
            // golden flag does not set it, so isGolden and isPhantom together give a piece that is
            // both gold and phantom.
            bool created = false;
            if (isGolden)
            {
                piece.VisualEffect.TurnToGold();
                piece.Modifier.TurnToGold();
            }
            else if (GambitManager.Instance.DruidEnable && ChanceManager.Instance.ComputeChance(1f, 3f, "DRUID_CHANCE_GOLD"))
            {
                piece.VisualEffect.TurnToGold();
                piece.Modifier.TurnToGold();
                created = true;
                GambitManager.Instance.OnDruidEnable?.Invoke();
            }
            if (isPhantom && !created)
            {
                piece.VisualEffect.TurnToPhantom();
                piece.Modifier.TurnToPhantom();
            }
            else if (!created && GambitManager.Instance.DruidEnable && ChanceManager.Instance.ComputeChance(1f, 3f, "DRUID_CHANCE_GHOST"))
            {
                piece.VisualEffect.TurnToPhantom();
                piece.Modifier.TurnToPhantom();
                created = true;
                GambitManager.Instance.OnDruidEnable?.Invoke();
            }
            // The glitch effect applies only to pieces coming back from a stalemate while the boss
            // has a Computer.
            if (backFromPat && BossManager.Instance.Computer) piece.Modifier.GlitchEffect();

            return piece;
        }

        /// <summary>
        /// Simpler overload: always into the first empty stock slot, spawned at the slot's own
        /// position, with no lock check, no phantom flag, no glitch and no follow tween. If every
        /// slot has a piece, nothing happens and no event is raised.
        /// </summary>
        public void AddPiece(PieceType type, bool isGolden = false)
        {
            for (int i = 0; i < Places.Length; i++)
            {
                if (Places[i].GetComponentInChildren<BasePieceBehaviour>() == null)
                {
                    BasePieceBehaviour newPiece = Instantiate(Core.SingletonMonoBehaviour<Library>.Instance.GetPiece(type, PieceColor.WHITE), Places[i].transform.position, Quaternion.identity, Places[i].PlaceToPutPieces);
                    newPiece.GetComponent<PieceApparitionEffect>().LaunchAnimationAtStart = false;
                    newPiece.InStock = true;
                    newPiece.Modifier.IsGolden = isGolden;
                    bool created = false;
                    if (isGolden)
                    {
                        newPiece.VisualEffect.TurnToGold();
                        newPiece.Modifier.TurnToGold();
                    }
                    else if (GambitManager.Instance.DruidEnable && ChanceManager.Instance.ComputeChance(1f, 3f, "DRUID_CHANCE_GOLD"))
                    {
                        newPiece.VisualEffect.TurnToGold();
                        newPiece.Modifier.TurnToGold();
                        created = true;
                        GambitManager.Instance.OnDruidEnable?.Invoke();
                    }
                    // Without a prior druid gold roll, a piece can still roll phantom here, golden
                    // or not.
                    if (!created && GambitManager.Instance.DruidEnable && ChanceManager.Instance.ComputeChance(1f, 3f, "DRUID_CHANCE_GHOST"))
                    {
                        newPiece.VisualEffect.TurnToPhantom();
                        newPiece.Modifier.TurnToPhantom();
                        created = true;
                        GambitManager.Instance.OnDruidEnable?.Invoke();
                    }
                    Pieces[i] = newPiece;
                    newPiece.CurrentTile = Places[i];
                    Places[i].Piece = newPiece;
                    // Reports the requested type rather than reading it back from the new piece.
                    OnEarnPiece?.Invoke(type);
                    break;
                }
            }
        }

        public int GetPieceInStockCount()
        {
            int strain = 0;
            // Locked slots count as occupied. For example, 6 places, 2 locks and 3 pieces give 5,
            // so RoomAvailable is still true.
            if (StrainManager.Instance.ActivatedStrain[Strain.LOCKS_STOCK])
            {
                strain = StrainManager.Instance.StockBlockCount;
            }

            int piecesInStock = 0;
            for (int i = 0; i < Places.Length; i++)
            {
                if (Places[i].GetComponentInChildren<BasePieceBehaviour>() != null) piecesInStock++;
            }
            // Logs the total on every call, including calls from RoomAvailable and IsEmpty.
            Debug.Log("PIECE IN STOCK = " + (piecesInStock + strain));
            return piecesInStock + strain;
        }

        public int GetMaxCount()
        {
            return Places.Length;
        }

        public bool RoomAvailable()
        {
            // Compares with the total slot count, which includes locked slots, since
            // GetPieceInStockCount already adds them.
            return GetPieceInStockCount() < GetMaxCount();
        }

        public bool IsEmpty()
        {
            int strain = 0;
            if (StrainManager.Instance.ActivatedStrain[Strain.LOCKS_STOCK])
            {
                strain = StrainManager.Instance.StockBlockCount;
            }
            // Subtracts the lock count added by GetPieceInStockCount again, so the stock is empty
            // only when no slot has a child piece.
            return (GetPieceInStockCount() - strain == 0);
        }

        public void RecomputePiecesInStock()
        {
            // Rebuilds the records from each tile's Piece reference instead of its child objects.
            Pieces = new BasePieceBehaviour[m_Places.Length];
            for (int i = 0; i < m_Places.Length; i++)
            {
                TileBehaviour tile = m_Places[i];
                if (tile.Piece)
                {
                    Pieces[i] = tile.Piece;
                }
            }
        }

        public void Reset()
        {
            // Clears the records only; piece objects and tiles are left as they are.
            Pieces = new BasePieceBehaviour[m_Places.Length];
        }

        public PieceType GetMostPossessedPiece()
        {
            // Indexed by (int)PieceType, so every type found in the stock must cast below 6. The
            // strict > keeps the type that reached the top count first: pawn, knight, knight, pawn
            // gives knight, since knight reaches 2 before pawn does. An empty stock returns NONE.
            int[] numberOfPiecesByType = new int[6];
            int numberOfPieceBiggestNumber = 0;
            PieceType pieceTypeMax = PieceType.NONE;
            foreach (var tileBehaviour in m_Places)
            {
                if (tileBehaviour.Piece)
                {
                    PieceType pieceType = tileBehaviour.Piece.GetPieceType();
                    if (pieceType != PieceType.NONE)
                    {
                        int numberOfPieceCurrentType = ++numberOfPiecesByType[(int)pieceType];
                        if (numberOfPieceCurrentType > numberOfPieceBiggestNumber)
                        {
                            numberOfPieceBiggestNumber = numberOfPieceCurrentType;
                            pieceTypeMax = pieceType;
                        }
                    }
                }
            }

            return pieceTypeMax;
        }

        public BasePieceBehaviour GetPieceTypeInStock(PieceType pieceType)
        {
            // Returns the first slot in index order whose tile piece has the given type, or null
            // if none does.
            foreach (var tileBehaviour in m_Places)
            {
                if (tileBehaviour.Piece && tileBehaviour.Piece.GetPieceType() == pieceType)
                {
                    return tileBehaviour.Piece;
                }
            }

            return null;
        }
        #endregion
    }
}
