/*
 * When EnemyManager reports a captured pawn, stores the capturing piece and starts CO_Trigger with
 * a 0.3 delay. Trigger then silently skips the enemy turn and promotes a random eligible white
 * pawn. A capture that matches PAWN only under GetPieceType(true) raises OnMiniRookDeny while the
 * mini-rook setting is active.
 */
using Sytavio.Core;
using UnityEngine;
using System.Linq;

namespace Sytavio.CHE
{
    public class Gambit_SuperheroCape : BaseGambit
    {
        private BasePieceBehaviour m_Piece;


        private void Start()
        {
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += Capture;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= Capture;
            }
        }

        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour _)
        {
            if (capturedPiece.GetPieceType(false) == PieceType.PAWN)
            {
                m_Piece = capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
            else if (capturedPiece.GetPieceType(true) == PieceType.PAWN && SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.OnMiniRookDeny?.Invoke();
            }
        }

        public override void Trigger()
        {
            // A capturing piece destroyed during the delay compares equal to null in Unity and
            // cancels the effect.
            if(m_Piece == null) return;

            // Eligible means a pawn by GetPieceType(false) that is on the board, alive, and on a
            // tile that is neither shaking nor fallen.
            var stockPieces = SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces()
                .Where(p => p.GetPieceType(false) == PieceType.PAWN && !p.InStock && !p.CurrentTile.IsShaking && !p.CurrentTile.HasFell && !p.IsDead).ToList();

            // With no eligible pawn the enemy turn is not skipped.
            if (stockPieces.Count <= 0) return;

            SingletonMonoBehaviour<EnemyManager>.Instance.SkipTurnSilent();
            if (m_Piece != null)
            {
                m_Piece.VisualEffect.SuperHeroCapeEffect();
            }

            VisualEffect();

            BasePieceBehaviour piece = stockPieces[SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("SUPER_HERO_CAPE", 0, stockPieces.Count)];
            piece.HighlightEffect();
            SingletonMonoBehaviour<GameManager>.Instance.Promotion();
            SingletonMonoBehaviour<PromotionManager>.Instance.Initialize(piece, piece.CurrentTile);
        }
    }
}
