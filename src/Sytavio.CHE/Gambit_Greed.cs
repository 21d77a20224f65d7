/*
 * After any capture, by either side, waits 0.3 seconds and then gilds one of the player's
 * non-golden pieces. Pieces on the board are preferred over pieces in stock. The chosen piece is
 * turned gold both visually and in its Modifier, then plays the greed effect.
 */
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;
using System.Linq;

namespace Sytavio.CHE
{
    public class Gambit_Greed : BaseGambit
    {

        BasePieceBehaviour m_Piece;

        void Start()
        {
            EnemyManager.Instance.OnCapture += Capture;
        }

        void OnDestroy()
        {
            if (EnemyManager.Instance != null)
            {
                EnemyManager.Instance.OnCapture -= Capture;
            }
        }

        void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            // Does nothing, not even the effect, when the player has no pieces on the board.
            if (BoardManager.Instance.GetPlayerPiecesInBoardCount() <= 0)
            {
                return;
            }
            VisualEffect();

            //Check if they are not already Golden
            List<BasePieceBehaviour> myPiecesInStock = new List<BasePieceBehaviour>();
            List<BasePieceBehaviour> myPiecesOnBoard = new List<BasePieceBehaviour>();

            // Scans every active piece in the scene, skips black pieces and those already golden,
            // and sorts the rest by InStock.
            BasePieceBehaviour[] allPiece = FindObjectsOfType<BasePieceBehaviour>();

            foreach (BasePieceBehaviour piece in allPiece)
            {
                if (piece.PieceColor == PieceColor.BLACK || piece.Modifier.IsGolden)
                {
                    continue;
                }
                if (piece.InStock)
                {
                    myPiecesInStock.Add(piece);
                } else
                {
                    myPiecesOnBoard.Add(piece);
                }
            }

            // m_Piece is not reset first, so if both lists are empty it keeps the piece picked by
            // an earlier call.
            if (myPiecesOnBoard.Count > 0)
            {
                m_Piece = myPiecesOnBoard[ChessDataManager.Instance.GetRandomOccurrence("GREED", 0, myPiecesOnBoard.Count)];
            }
            else if (myPiecesInStock.Count > 0)
            {
                m_Piece = myPiecesInStock[ChessDataManager.Instance.GetRandomOccurrence("GREED", 0, myPiecesInStock.Count)];
            }

            if (m_Piece != null && m_Piece.VisualEffect != null)
            {
                m_Piece.VisualEffect.TurnToGold();
                m_Piece.Modifier.TurnToGold();

                m_Piece.VisualEffect.GreedEffect();
            }
        }
    }
}
