/*
 * Counts what the player does during a run: moves, captures, purchases, rerolls, lost pieces,
 * per-piece and per-tile usage, and whether pieces ever landed on black or white tiles. Start
 * subscribes handlers to events raised by other manager singletons, and OnDestroy removes them,
 * each guarded in case that manager is already gone. The counters clear when the game enters the
 * menu, run start or piece selection state. Store copies the counters into DataManager's data and
 * Load copies them back. ResetData clears the stored copy without touching the live counters.
 */
using System;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class StatManager : SingletonMonoBehaviour<StatManager> {
        /// <summary>
        /// These flags start true and only turn false during a run, when a move or capture lands on
        /// a tile of that colour. Reset and ResetData set them back to true.
        /// </summary>
        [SerializeField] private bool m_NeverWalkOnWhite = true;
        [SerializeField] private bool m_NeverWalkOnBlack = true;

        /// <summary>
        /// These counters have public properties. The usage counters below are private and leave
        /// this class only through Store and the two most-used queries.
        /// </summary>
        [SerializeField] private int m_PieceMoved;
        [SerializeField] private int m_PieceCaptured;
        [SerializeField] private int m_TilePlaced;
        [SerializeField] private int m_GambitPurchased;
        [SerializeField] private int m_PiecePurchased;
        [SerializeField] private int m_TokenPurchased;
        [SerializeField] private int m_Reroll;

        /// <summary>
        /// Raised by RegisterMostUsedPiece for both moves and captures, so each holds the number of
        /// actions made by that piece type.
        /// </summary>
        [SerializeField] private int m_PawnUsage;
        [SerializeField] private int m_RookUsage;
        [SerializeField] private int m_KnightUsage;
        [SerializeField] private int m_BishopUsage;
        [SerializeField] private int m_KingUsage;
        [SerializeField] private int m_QueenUsage;

        /// <summary>
        /// Blessing counts the benediction event and trap counts the hunter event; the other three
        /// match their event names.
        /// </summary>
        [SerializeField] private int m_GoldenTileUsage;
        [SerializeField] private int m_ProtectiveTileUsage;
        [SerializeField] private int m_BlessingTileUsage;
        [SerializeField] private int m_TrapTileUsage;
        [SerializeField] private int m_PhantomTileUsage;

        /// <summary>
        /// Incremented for each capture raised by EnemyManager.
        /// </summary>
        [SerializeField] private int m_PieceLost;

        public int PieceMoved {
            get => m_PieceMoved;
            set => m_PieceMoved = value;
        }

        public int PieceCaptured {
            get => m_PieceCaptured;
            set => m_PieceCaptured = value;
        }

        public int TilePlaced {
            get => m_TilePlaced;
            set => m_TilePlaced = value;
        }

        public int GambitPurchased {
            get => m_GambitPurchased;
            set => m_GambitPurchased = value;
        }

        public int PiecePurchased {
            get => m_PiecePurchased;
            set => m_PiecePurchased = value;
        }

        public int TokenPurchased {
            get => m_TokenPurchased;
            set => m_TokenPurchased = value;
        }

        public int Reroll {
            get => m_Reroll;
            set => m_Reroll = value;
        }

        public int PieceLost {
            get => m_PieceLost;
            set => m_PieceLost = value;
        }

        /// <summary>
        /// Each Instance is dereferenced directly, so every manager used here must exist when Start
        /// runs.
        /// </summary>
        void Start() {
            GameManager.Instance.onStateChanged += Reset;

            //Piece Stat
            SelectionManager.Instance.OnMove += RegisterMove;
            // OnMove and OnCapture each subscribe a method named RegisterMostUsedPiece. The
            // compiler picks the overload matching each event's delegate signature, so moves and
            // captures both feed the usage counters. Handlers run in subscription order, so
            // RegisterMove runs first.
            SelectionManager.Instance.OnMove += RegisterMostUsedPiece;

            //Tile Stat
            TileManager.Instance.OnPlaceTile += RegisterPlacedTile;

            //Money / Shop Stat
            GambitManager.Instance.OnBuyGambit += RegisterGambitPurchased;
            PieceManager.Instance.OnBuyPiece += RegisterPiecePurchased;
            ChessDataManager.Instance.OnTokenBuy += RegisterTokenPurchased;
            ChessDataManager.Instance.OnReroll += RegisterReroll;

            //Capture Stat
            SelectionManager.Instance.OnCapture += RegisterCapture;
            SelectionManager.Instance.OnCapture += RegisterMostUsedPiece;

            //One Loss
            EnemyManager.Instance.OnCapture += RegisterPieceLost;

            //Tiles Usages
            TileManager.Instance.OnBenedictionTileUsed += RegisterBenedictionUsed;
            TileManager.Instance.OnProtectiveTileUsed += RegisterProtectiveUsed;
            TileManager.Instance.OnGoldenTileUsed += RegisterGoldenUsed;
            TileManager.Instance.OnHunterTileUsed += RegisterTrapUsed;
            TileManager.Instance.OnPhantomTileUsed += RegisterPhantomUsed;
        }

        /// <summary>
        /// Each manager is tested before unsubscribing because it may already be destroyed during
        /// scene teardown. C# ignores the removal of a handler that was never added.
        /// </summary>
        void OnDestroy() {
            if (GameManager.Instance) {
                GameManager.Instance.onStateChanged -= Reset;
            }

            //Piece Stat
            if (SelectionManager.Instance) {
                SelectionManager.Instance.OnMove -= RegisterMove;
                SelectionManager.Instance.OnMove -= RegisterMostUsedPiece;
                SelectionManager.Instance.OnCapture -= RegisterCapture;
                SelectionManager.Instance.OnCapture -= RegisterMostUsedPiece;
            }

            //Tilemanager done by checking ? since Scene might be shut down
            if (ChessDataManager.Instance) {
                ChessDataManager.Instance.OnTokenBuy -= RegisterTokenPurchased;
                ChessDataManager.Instance.OnReroll -= RegisterReroll;
            }

            if (EnemyManager.Instance) {
                EnemyManager.Instance.OnCapture -= RegisterPieceLost;
            }

            if (TileManager.Instance) {
                TileManager.Instance.OnPlaceTile -= RegisterPlacedTile;
                TileManager.Instance.OnBenedictionTileUsed -= RegisterBenedictionUsed;
                TileManager.Instance.OnProtectiveTileUsed -= RegisterProtectiveUsed;
                TileManager.Instance.OnGoldenTileUsed -= RegisterGoldenUsed;
                TileManager.Instance.OnHunterTileUsed -= RegisterTrapUsed;
                TileManager.Instance.OnPhantomTileUsed -= RegisterPhantomUsed;
            }

            //Money / Shop Stat
            if (GambitManager.Instance) {
                GambitManager.Instance.OnBuyGambit -= RegisterGambitPurchased;
            }

            if (PieceManager.Instance) {
                PieceManager.Instance.OnBuyPiece -= RegisterPiecePurchased;
            }

        }

        /// <summary>
        /// Handler for GameManager's state change. Any other state keeps the counters, so a run's
        /// stats last until one of these three states is entered.
        /// </summary>
        private void Reset(State state) {
            if (state == State.MENU || state == State.START_RUN || state == State.PIECE_SELECTION) {
                Reset();
            }
        }

        /// <summary>
        /// Zeroes every live counter and restores both never-walk flags, leaving the persisted copy
        /// in DataManager alone. Unity also calls a parameterless Reset in the editor when the
        /// component is added or reset.
        /// </summary>
        private void Reset() {
            m_PieceMoved = 0;
            m_PieceCaptured = 0;
            m_TilePlaced = 0;
            m_GambitPurchased = 0;
            m_PiecePurchased = 0;
            m_TokenPurchased = 0;
            m_Reroll = 0;

            m_PawnUsage = 0;
            m_RookUsage = 0;
            m_KnightUsage = 0;
            m_BishopUsage = 0;
            m_KingUsage = 0;
            m_QueenUsage = 0;

            m_GoldenTileUsage = 0;
            m_ProtectiveTileUsage = 0;
            m_BlessingTileUsage = 0;
            m_TrapTileUsage = 0;
            m_PhantomTileUsage = 0;

            m_PieceLost = 0;

            m_NeverWalkOnWhite = true;
            m_NeverWalkOnBlack = true;
        }

        /// <summary>
        /// Picks the type with the highest usage. The strict comparison keeps the first entry
        /// enumerated on ties. Because val starts at int.MinValue, the first entry always replaces
        /// it, so a piece type comes back even when every count is zero, and NONE never does.
        /// Example: pawn 4, rook 4, knight 1 returns PAWN when the dictionary enumerates in
        /// insertion order.
        /// </summary>
        public PieceType GetMostUsedPiece() {
            Dictionary<PieceType, int> results = new Dictionary<PieceType, int>() {
                { PieceType.PAWN, m_PawnUsage },
                { PieceType.ROOK, m_RookUsage },
                { PieceType.KNIGHT, m_KnightUsage },
                { PieceType.BISHOP, m_BishopUsage },
                { PieceType.KING, m_KingUsage },
                { PieceType.QUEEN, m_QueenUsage },
            };

            PieceType usage = PieceType.NONE;
            int val = int.MinValue;

            foreach (var pair in results) {
                if (pair.Value > val) {
                    val = pair.Value;
                    usage = pair.Key;
                }
            }

            return usage;
        }

        /// <summary>
        /// Same search as GetMostUsedPiece, but a NULL entry with count 0 takes part. It can win
        /// when no tile use has been recorded, and any tile used at least once beats it.
        /// </summary>
        public TileType GetMostUsedTile() {
            Dictionary<TileType, int> results = new Dictionary<TileType, int>() {
                { TileType.NULL, 0 },
                { TileType.GOLD, m_GoldenTileUsage },
                { TileType.HUNTER, m_TrapTileUsage },
                { TileType.SHIELD, m_ProtectiveTileUsage },
                { TileType.BENEDICTION, m_BlessingTileUsage },
                { TileType.PHANTOM, m_PhantomTileUsage },
            };

            TileType usage = TileType.NULL;
            int val = int.MinValue;

            foreach (var pair in results) {
                if (pair.Value > val) {
                    val = pair.Value;
                    usage = pair.Key;
                }
            }

            return usage;
        }

        /// <summary>
        /// Clears only the saved copy in DataManager.Instance.Data and leaves this component's
        /// counters as they are. Calling Load afterwards would bring those zeros into the live
        /// counters.
        /// </summary>
        public void ResetData() {
            DataManager.Instance.Data.PieceMoved = 0;
            DataManager.Instance.Data.PieceCaptured = 0;
            DataManager.Instance.Data.TilePlaced = 0;
            DataManager.Instance.Data.GambitPurchased = 0;
            DataManager.Instance.Data.PiecePurchased = 0;
            DataManager.Instance.Data.TokenPurchased = 0;
            DataManager.Instance.Data.Reroll = 0;
            DataManager.Instance.Data.PieceLost = 0;

            DataManager.Instance.Data.PawnUsage = 0;
            DataManager.Instance.Data.RookUsage = 0;
            DataManager.Instance.Data.KnightUsage = 0;
            DataManager.Instance.Data.BishopUsage = 0;
            DataManager.Instance.Data.KingUsage = 0;
            DataManager.Instance.Data.QueenUsage = 0;

            DataManager.Instance.Data.GoldenTileUsage = 0;
            DataManager.Instance.Data.ProtectiveTileUsage = 0;
            DataManager.Instance.Data.BlessingTileUsage = 0;
            DataManager.Instance.Data.PhantomTileUsage = 0;
            DataManager.Instance.Data.TrapTileUsage = 0;

            DataManager.Instance.Data.NeverWalkOnWhite = true;
            DataManager.Instance.Data.NeverWalkOnBlack = true;
        }

        /// <summary>
        /// Copies every live counter and both flags into DataManager.Instance.Data, overwriting
        /// what was there.
        /// </summary>
        public void Store() {
            DataManager.Instance.Data.PieceMoved = PieceMoved;
            DataManager.Instance.Data.PieceCaptured = PieceCaptured;
            DataManager.Instance.Data.TilePlaced = TilePlaced;
            DataManager.Instance.Data.GambitPurchased = GambitPurchased;
            DataManager.Instance.Data.PiecePurchased = PiecePurchased;
            DataManager.Instance.Data.TokenPurchased = TokenPurchased;
            DataManager.Instance.Data.Reroll = Reroll;
            DataManager.Instance.Data.PieceLost = PieceLost;

            DataManager.Instance.Data.PawnUsage = m_PawnUsage;
            DataManager.Instance.Data.RookUsage = m_RookUsage;
            DataManager.Instance.Data.KnightUsage = m_KnightUsage;
            DataManager.Instance.Data.BishopUsage = m_BishopUsage;
            DataManager.Instance.Data.KingUsage = m_KingUsage;
            DataManager.Instance.Data.QueenUsage = m_QueenUsage;

            DataManager.Instance.Data.GoldenTileUsage = m_GoldenTileUsage;
            DataManager.Instance.Data.ProtectiveTileUsage = m_ProtectiveTileUsage;
            DataManager.Instance.Data.BlessingTileUsage = m_BlessingTileUsage;
            DataManager.Instance.Data.TrapTileUsage = m_TrapTileUsage;
            DataManager.Instance.Data.PhantomTileUsage = m_PhantomTileUsage;

            DataManager.Instance.Data.NeverWalkOnWhite = m_NeverWalkOnWhite;
            DataManager.Instance.Data.NeverWalkOnBlack = m_NeverWalkOnBlack;
        }

        /// <summary>
        /// The reverse of Store, field for field, so Load after Store gives back the same values.
        /// </summary>
        public void Load() {
            PieceMoved = DataManager.Instance.Data.PieceMoved;
            PieceCaptured = DataManager.Instance.Data.PieceCaptured;
            TilePlaced = DataManager.Instance.Data.TilePlaced;
            GambitPurchased = DataManager.Instance.Data.GambitPurchased;
            PiecePurchased = DataManager.Instance.Data.PiecePurchased;
            TokenPurchased = DataManager.Instance.Data.TokenPurchased;
            Reroll = DataManager.Instance.Data.Reroll;
            PieceLost = DataManager.Instance.Data.PieceLost;

            m_PawnUsage = DataManager.Instance.Data.PawnUsage;
            m_RookUsage = DataManager.Instance.Data.RookUsage;
            m_KnightUsage = DataManager.Instance.Data.KnightUsage;
            m_BishopUsage = DataManager.Instance.Data.BishopUsage;
            m_KingUsage = DataManager.Instance.Data.KingUsage;
            m_QueenUsage = DataManager.Instance.Data.QueenUsage;

            m_GoldenTileUsage = DataManager.Instance.Data.GoldenTileUsage;
            m_ProtectiveTileUsage = DataManager.Instance.Data.ProtectiveTileUsage;
            m_BlessingTileUsage = DataManager.Instance.Data.BlessingTileUsage;
            m_TrapTileUsage = DataManager.Instance.Data.TrapTileUsage;
            m_PhantomTileUsage = DataManager.Instance.Data.PhantomTileUsage;

            m_NeverWalkOnBlack = DataManager.Instance.Data.NeverWalkOnBlack;
            m_NeverWalkOnWhite = DataManager.Instance.Data.NeverWalkOnWhite;
        }

        #region Piece

        #region Move

        /// <summary>
        /// The colour is looked up through TileManager.GetTileColor instead of reading
        /// tile.TileColor as it stands. A result other than black or white changes neither flag.
        /// Each call counts one move.
        /// </summary>
        private void RegisterMove(BasePieceBehaviour piece, TileBehaviour tile) {
            if (TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK) {
                m_NeverWalkOnBlack = false;
            } else if (TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE) {
                m_NeverWalkOnWhite = false;
            }
            PieceMoved++;
        }

        /// <summary>
        /// Capture overload: only the acting piece's type counts, and the captured piece and tile
        /// are ignored.
        /// </summary>
        private void RegisterMostUsedPiece(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour __) {
            // The type is read with GetPieceType(true), unlike SellManager, which passes false.
            var pieceType = piece.GetPieceType(true);
            switch (pieceType) {
                case PieceType.PAWN:
                    m_PawnUsage++;
                    break;
                case PieceType.ROOK:
                    m_RookUsage++;
                    break;
                case PieceType.KNIGHT:
                    m_KnightUsage++;
                    break;
                case PieceType.BISHOP:
                    m_BishopUsage++;
                    break;
                case PieceType.QUEEN:
                    m_QueenUsage++;
                    break;
                case PieceType.KING:
                    m_KingUsage++;
                    break;
                // NONE is skipped silently. A value outside the listed types throws inside the
                // event call, which stops later handlers on that event from running.
                case PieceType.NONE:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Move overload; it counts the same way as the capture overload above.
        /// </summary>
        private void RegisterMostUsedPiece(BasePieceBehaviour piece, TileBehaviour _) {
            var pieceType = piece.GetPieceType(true);
            switch (pieceType) {
                case PieceType.PAWN:
                    m_PawnUsage++;
                    break;
                case PieceType.ROOK:
                    m_RookUsage++;
                    break;
                case PieceType.KNIGHT:
                    m_KnightUsage++;
                    break;
                case PieceType.BISHOP:
                    m_BishopUsage++;
                    break;
                case PieceType.QUEEN:
                    m_QueenUsage++;
                    break;
                case PieceType.KING:
                    m_KingUsage++;
                    break;
                case PieceType.NONE:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        #region Capture

        /// <summary>
        /// A capture marks the landing tile's colour with the same lookup as RegisterMove and
        /// counts one capture; it does not add a move.
        /// </summary>
        private void RegisterCapture(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour tile) {
            if (TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK) {
                m_NeverWalkOnBlack = false;
            } else if (TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE) {
                m_NeverWalkOnWhite = false;
            }

            PieceCaptured++;
        }

        #endregion

        #endregion

        #region Tile

        /// <summary>
        /// Counts every placed tile whatever its type.
        /// </summary>
        private void RegisterPlacedTile(TileType tileType) {
            TilePlaced++;
        }

        #endregion

        #region Money / Shop

        private void RegisterGambitPurchased() {
            GambitPurchased++;
        }

        /// <summary>
        /// Counts purchases only and ignores the bought type; the token handler below works the
        /// same way.
        /// </summary>
        private void RegisterPiecePurchased(PieceType pieceType) {
            PiecePurchased++;
        }

        private void RegisterTokenPurchased(TokenType tokenType) {
            TokenPurchased++;
        }

        private void RegisterReroll() {
            Reroll++;
        }

        #endregion

        #region Loss

        /// <summary>
        /// Counts each enemy capture as one lost piece and ignores the arguments.
        /// </summary>
        private void RegisterPieceLost(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour ___) {
            PieceLost++;
        }

        #endregion

        #region Matches

        /// <summary>
        /// Each tile-use handler adds one to its counter and ignores the piece and tile.
        /// </summary>
        private void RegisterTrapUsed(BasePieceBehaviour piece, TileBehaviour _) {
            m_TrapTileUsage++;
        }
        
        private void RegisterGoldenUsed(BasePieceBehaviour piece, TileBehaviour _) {
            m_GoldenTileUsage++;
        }
        
        private void RegisterProtectiveUsed(BasePieceBehaviour piece, TileBehaviour _) {
            m_ProtectiveTileUsage++;
        }
        
        private void RegisterBenedictionUsed(BasePieceBehaviour piece, TileBehaviour _) {
            m_BlessingTileUsage++;
        }
        
        private void RegisterPhantomUsed(BasePieceBehaviour piece, TileBehaviour _) {
            m_PhantomTileUsage++;
        }

        #endregion
    }
}
