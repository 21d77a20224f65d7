/*
 * When EnemyManager reports a capture whose second piece is a rook, adds a king to stock after
 * 0.31 seconds and plays effects on the first piece. Behave stores that piece in m_Piece for
 * CO_Effect. CO_Effect runs its own delay instead of the base CO_Trigger.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitWreckingBall : BaseGambit
    {
        private BasePieceBehaviour m_Piece;
        #region UNITY API
        
        private void Start()
        {
            EnemyManager.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (EnemyManager.Instance)
                EnemyManager.Instance.OnCapture -= Behave;
        }

        private void Behave(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturedPiece.GetPieceType() == PieceType.ROOK)
            {
                // Kept in a field for the delayed coroutine, and replaced by any later qualifying
                // capture.
                m_Piece = capturingPiece;
                StartCoroutine(CO_Effect(0.31f));
            }
        }

        #endregion

        private IEnumerator CO_Effect(float delay)
        {
            // Room is checked once, before the wait, and not again before AddPiece.
            if (!StockManager.Instance.RoomAvailable())
                yield break;
            yield return new WaitForSeconds(delay);
            m_Piece.VisualEffect.WreckingBallEffect();
            VisualEffect();
            StockManager.Instance.AddPiece(PieceType.KING, transform.position);
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
