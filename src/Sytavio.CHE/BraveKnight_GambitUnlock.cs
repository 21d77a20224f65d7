/*
 * On each enemy turn, scans the white pieces for a knight and a pawn, and once both have been seen
 * adds one to DataManager.Data.BraveKnightUnlock. When that count reaches m_TurnToReach, the
 * gambit unlocks and the object is destroyed.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class BraveKnight_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_TurnToReach = 20;
      
        #endregion
      
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            TurnManager.Instance.OnEnemyTurn += IncreaseBraveKnightUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (TurnManager.Instance) TurnManager.Instance.OnEnemyTurn -= IncreaseBraveKnightUnlock;
        }

        #endregion
        
        #region -                   FUNCTION

        private void IncreaseBraveKnightUnlock()
        {
            bool hasKnight = false;
            bool hasPion = false;
            
            foreach (BasePieceBehaviour piece in PieceManager.Instance.GetWhitePieces())
            {
                if(piece.GetPieceType() == PieceType.KNIGHT)
                   hasKnight = true;
                if (piece.GetPieceType() == PieceType.PAWN)
                   hasPion = true;

                
                // The check sits inside the loop, so it fires as soon as the second required type
                // appears and stops scanning there; a board without both types adds nothing that
                // turn.
                if (hasKnight && hasPion)
                {
                    DataManager.Instance.Data.BraveKnightUnlock++;
                    
                    if (DataManager.Instance.Data.BraveKnightUnlock >= m_TurnToReach)
                    {
                        GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                        Destroy(gameObject);
                        return;
                    }
                    // Returning here limits the counter to one step per enemy turn.
                    return;
                }
            }
        }

        #endregion
    }
}
