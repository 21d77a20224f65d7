/*
 * Adds a pawn to the player's stock each time an enemy capture takes a king, or takes any piece at
 * all while GambitManager.AnarchistEnable is set.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_FallenCrown : BaseGambit
    {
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
        private void Behave(BasePieceBehaviour pieceToMove, BasePieceBehaviour capturedPiece, TileBehaviour a)
        {
            if (capturedPiece.GetPieceType() != PieceType.KING && !GambitManager.Instance.AnarchistEnable)
            {
                return;
            }
            // The reward goes through the base class's CO_Trigger with 0.3 as its argument rather
            // than calling Trigger directly.
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
            StockManager.Instance.AddPiece(PieceType.PAWN, transform.position, false);
        }

    }
}
