/*
 * After an EnemyManager capture whose second piece is a bishop, waits 0.2 seconds and stops if
 * stock is full. Otherwise it plays the gambit effect and, after a further 0.7 second delayed
 * trigger, adds a random piece type to stock at the first piece's position.
 */
using System.Collections;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// When a bishop is captured, spawn a random piece.
    /// </summary>
    public class GambitScapegoat : BaseGambit
    {
        /// <summary>
        /// Overwritten by each matching capture, so an earlier pending trigger uses the latest
        /// piece.
        /// </summary>
        private BasePieceBehaviour m_Piece;

        private void Start()
        {
            EnemyManager.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece, TileBehaviour a)
        {
            if (capturedPiece.GetPieceType() == PieceType.BISHOP)
            {
                m_Piece = huntingPiece;

                StartCoroutine(CO_Effect(0.2f));
            }
        }

        private IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);

            // Room is checked after the delay, not at capture time, so pieces added during the
            // wait are counted.
            bool noRoom = StockManager.Instance.GetPieceInStockCount() >= StockManager.Instance.GetMaxCount();
            if (noRoom)
            {
                yield break;
            }

            VisualEffect();
            StartCoroutine(CO_Trigger(0.7f));
        }

        public override void Trigger()
        {
            m_Piece.GetComponent<PieceVisualEffect>().ScapegoatEffect();
            // Draws from the SCAPEGOAT random stream with bounds 0 and 6 and casts the result
            // straight to PieceType, so the outcome depends on the enum's order.
            var randomPiece = ChessDataManager.Instance.GetRandomOccurrence("SCAPEGOAT", 0, 6);
            StockManager.Instance.AddPiece((PieceType)randomPiece, m_Piece.transform.position, false, false);
        }
    }
}
