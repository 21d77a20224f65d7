/*
 * Listens to SelectionManager captures; when the capturing piece is a bishop and ComputeChance(1,
 * 3) passes, adds a king to stock at this gambit's position. A second roll, ComputeChance(1, 5),
 * decides whether that king is golden.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Musketeer : BaseGambit
    {
        #region INITIALIZE
        private void Start()
        {
            SelectionManager.Instance.OnCapture += TriggerEffect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= TriggerEffect;
            }
        }
        #endregion


        #region BEHAVIOUR

        private void TriggerEffect(BasePieceBehaviour piece, BasePieceBehaviour a, TileBehaviour __)
        {
            if (piece.GetPieceType() != PieceType.BISHOP) return;

            // The roll comes before the capacity check, so a failed roll shows Nope even with a
            // full stock, and a passed roll with a full stock does nothing.
            if (!ChanceManager.Instance.ComputeChance(1f, 3f, "MUSKETEER_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            // The stock counts as full once its piece count reaches GetMaxCount.
            if (StockManager.Instance.GetPieceInStockCount() >= StockManager.Instance.GetMaxCount()) return;

            Trigger();
        }

        public override void Trigger()
        {
            // Rolled only when Trigger runs, independently of the first roll.
            bool golden = ChanceManager.Instance.ComputeChance(1f, 5f, "MUSKETEER_CHANCE_GOLDEN");
            StockManager.Instance.AddPiece(PieceType.KING, transform.position, golden); VisualEffect();
        }
        #endregion
    }
}
