/*
 * Listens to SelectionManager captures and makes the enemy skip its turn after a 0.3 second
 * delayed trigger when the captured piece was threatening a king, or any piece while
 * AnarchistEnable is set. The capturing piece plays the guard effect.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// Capturing a piece that threatens the king makes the enemy skip its turn.
    /// </summary>
    public class GambitRoyalGuard : BaseGambit
    {
        BasePieceBehaviour m_Piece;

        void Start()
        {
            SelectionManager.Instance.OnCapture += Capture;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= Capture;
            }
        }

        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            // Every matching threatened piece starts its own delayed trigger, so one capture can
            // lead to more than one SkipTurn.
            foreach (var piece in capturedPiece.ThreatenBehaviour.TreathenPieces)
            {
                bool threatenedKing = piece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable;

                if (threatenedKing)
                {
                    // A piece that captures its own threatener does not count unless the captured
                    // piece also threatened another matching piece.
                    if (piece != capturingPiece)
                    {
                        m_Piece = capturingPiece;
                        StartCoroutine(CO_Trigger(0.3f));
                    }
                }
            }
        }

        public override void Trigger()
        {
            m_Piece.VisualEffect.RoyalGuardEffect();
            VisualEffect();

            EnemyManager.Instance.SkipTurn();
        }
    }
}
