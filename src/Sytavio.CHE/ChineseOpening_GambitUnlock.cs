/*
 * Counts pawn actions in DataManager.Data.ChineseOpening_Unlock at most once per shop or board
 * placement phase. Promotions, moves and in-game placements all feed the same handler, and a state
 * listener clears m_Used when the game enters SHOP or BOARD_PLACEMENT. Reaching m_PawnToMove
 * unlocks m_GambitId.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class ChineseOpening_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        /// <summary>
        /// True once a piece action has been examined since the last reset.
        /// </summary>
        private bool m_Used;
        [SerializeField] private int m_PawnToMove = 20;

        #endregion

        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            PromotionManager.Instance.PromotePlayerPiece += ChineseOpeningUnlock;
            SelectionManager.Instance.OnMove += ChineseOpeningUnlock;
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += ChineseOpeningUnlock;
            
            GameManager.Instance.onStateChanged += Reset;
        }

        protected override void UnSubscribeToEvent()
        {
            if (PromotionManager.Instance) PromotionManager.Instance.PromotePlayerPiece -= ChineseOpeningUnlock;
            
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnMove -= ChineseOpeningUnlock;
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= ChineseOpeningUnlock;
            }

            if (GameManager.Instance) GameManager.Instance.onStateChanged -= Reset;

        }

        #endregion

        #region -                   FUNCTION

        private void Reset(State state)
        {
            if (state == State.SHOP || state == State.BOARD_PLACEMENT) m_Used = false;
        }
        
        /// <summary>
        /// Promotions carry no tile, so this overload passes null for it; the tile is never read.
        /// </summary>
        private void ChineseOpeningUnlock(BasePieceBehaviour piece) => ChineseOpeningUnlock(piece, null);

        private void ChineseOpeningUnlock(BasePieceBehaviour piece, TileBehaviour _)
        {
            if(m_Used) return;
            // The flag is set before the pawn test, so only the first action after a reset
            // decides: if that piece is not a pawn, a pawn moved later in the same phase is not
            // counted.
            m_Used = true;
            
            
            if(piece.GetPieceType() != PieceType.PAWN) return;

            DataManager.Instance.Data.ChineseOpening_Unlock++;

            if (DataManager.Instance.Data.ChineseOpening_Unlock >= m_PawnToMove)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
    }
}
