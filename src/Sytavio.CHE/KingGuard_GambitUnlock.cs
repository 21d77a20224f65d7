using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class KingGuard_GambitUnlock : BaseGambitUnlocker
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

        /// <summary>
        /// When a piece is captured, it checks around it if there is a king or an enemy if the gambit is anarchist
        /// </summary>
        /// <param name="capturingPiece"></param>
        /// <param name="capturedPiece"></param>
        /// <param name="tile"></param>
        private void CheckIfUnlock(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            // Scans the pieces the captured piece threatens. With Anarchist enabled, any such
            // piece qualifies, not only a king.
            foreach(var piece in capturedPiece.ThreatenBehaviour.TreathenPieces)
            {
                if(piece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
                {
                    // The capturer itself is excluded, so it never counts as a threatened guard of
                    // its own capture.
                    if (piece != capturingPiece)
                    {
                        GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                        Destroy(gameObject);
                        // The break stops at the first match, so a capture unlocks at most once.
                        break;
                    }
                }
            }
        }
    }
}
