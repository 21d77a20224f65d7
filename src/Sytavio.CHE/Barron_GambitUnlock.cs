/*
 * On each enemy turn, checks the white pieces for a rook together with a king. When both are
 * present, it adds one to DataManager.Data.BarronUnlock; reaching m_TurnToReach unlocks m_GambitId
 * and destroys this object.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Barron_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_TurnToReach = 20;
      
        #endregion
      
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            TurnManager.Instance.OnEnemyTurn += IncreaseBarronUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (TurnManager.Instance) TurnManager.Instance.OnEnemyTurn -= IncreaseBarronUnlock;
        }

        #endregion
        
        #region -                   FUNCTION

        private void IncreaseBarronUnlock()
        {
            bool hasRook = false;
            bool hasKing = false;
            
            foreach (BasePieceBehaviour piece in PieceManager.Instance.GetWhitePieces())
            {
                if(piece.GetPieceType() == PieceType.ROOK)
                   hasRook = true;
                // With GambitManager's AnarchistEnable set, any white piece meets the king
                // condition, so only a rook is needed; an empty white list meets neither
                // condition.
                if (piece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
                   hasKing = true;

                
                if (hasRook && hasKing)
                {
                    DataManager.Instance.Data.BarronUnlock++;
                    
                    if (DataManager.Instance.Data.BarronUnlock >= m_TurnToReach)
                    {
                        GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                        Destroy(gameObject);
                        return;
                    }

                    // Breaking out keeps the count at one step per enemy turn, even when more
                    // pieces follow.
                    break;
                }
            }
        }

        #endregion
    }
}
