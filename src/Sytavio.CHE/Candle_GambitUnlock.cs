/*
 * Counts bishops sold through SellManager in DataManager.Data.CandleUnlock and unlocks m_GambitId
 * at m_BishopToSell. A game state listener clears the counter, so the sales must all happen
 * between two resets.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Candle_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_BishopToSell = 5;

        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            SellManager.Instance.OnSellPiece += CheckIfUnlockBishop;
            GameManager.Instance.onStateChanged += Reset;
        }

        private void Reset(State state)
        {
            // The reset happens only on a change to BOARD_PLACEMENT that comes from
            // PIECE_SELECTION; reaching BOARD_PLACEMENT from any other state keeps the count.
            if(state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.PIECE_SELECTION)
                DataManager.Instance.Data.CandleUnlock = 0;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SellManager.Instance) SellManager.Instance.OnSellPiece -= CheckIfUnlockBishop;
            if (GameManager.Instance) GameManager.Instance.onStateChanged -= Reset;
        }
        
        #endregion

        #region -                   FUNCTION

        private void CheckIfUnlockBishop(BasePieceBehaviour piece)
        {
            // Selling a piece that is not a bishop neither adds to nor resets the count; with the
            // default 5, the fifth bishop sold before the next reset unlocks.
            if(piece.GetPieceType() != PieceType.BISHOP) return;

            DataManager.Instance.Data.CandleUnlock++;
            
            if (DataManager.Instance.Data.CandleUnlock >= m_BishopToSell)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
        
    }
}
