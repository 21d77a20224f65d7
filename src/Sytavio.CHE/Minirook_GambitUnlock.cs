/*
 * On each enemy turn from TurnManager, checks whether the white pieces include both a rook and a
 * pawn. Each turn where they do adds one to a counter in DataManager's data, and the inherited
 * Unlock runs once the count reaches m_TurnToReach.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Minirook_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_TurnToReach = 20;

        protected override void SubscribeToEvent()
        {
            TurnManager.Instance.OnEnemyTurn += IncreaseBarronUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(TurnManager.Instance)
                TurnManager.Instance.OnEnemyTurn -= IncreaseBarronUnlock;
        }

        private void IncreaseBarronUnlock()
        {
            bool rookPresent = false;
            bool pawnPresent = false;
            // The flags build up over the loop, so the rook and the pawn can be different pieces
            // found in any order.
            foreach(var piece in PieceManager.Instance.GetWhitePieces())
            {
                if (piece.GetPieceType() == PieceType.ROOK)
                    rookPresent = true;

                if(piece.GetPieceType() == PieceType.PAWN)
                    pawnPresent = true;

                // Checked after each piece, so the counter rises as soon as both types are seen,
                // and the break limits it to one increment per turn. With the default 20, the
                // twentieth such turn unlocks.
                if(pawnPresent && rookPresent)
                {
                    DataManager.Instance.Data.Minirook_Unlock++;
                    if (DataManager.Instance.Data.Minirook_Unlock >= m_TurnToReach)
                        Unlock();
                    break;
                }
            }
        }
    }
}
