/*
 * Unlocks a gambit the first time SelectionManager reports a capture in which the capturing piece
 * is a pawn and the captured piece is a queen. No counter is kept; the inherited Unlock call does
 * the unlocking.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class HiddenQueen_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour arg3)
        {
            // Both piece types must match. A pawn taking any other piece, or another piece taking
            // a queen, is ignored.
            if(capturingPiece.GetPieceType() == PieceType.PAWN && capturedPiece.GetPieceType() == PieceType.QUEEN)
            {
                Unlock();
            }
        }
    }
}
