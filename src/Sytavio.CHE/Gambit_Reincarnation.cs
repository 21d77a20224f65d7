/*
 * Each time a bishop is sold, a chance roll may add a new bishop to stock at this gambit's
 * position. Trigger checks stock room itself, so a passed roll with a full stock does nothing. A
 * failed roll shows Nope.
 */
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class Gambit_Reincarnation : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denominator = 3;

        #region INITIALIZE
        private void Start()
        {
            SellManager.Instance.OnSellPiece += Behave;
        }

        private void OnDestroy()
        {
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellPiece -= Behave;
            }
        }
        #endregion

        #region BEHAVIOUR
        private void Behave(BasePieceBehaviour piece)
        {
            if (piece.GetPieceType() != PieceType.BISHOP) return;

            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denominator, "REINCARNATION_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            Trigger();
        }

        public override void Trigger()
        {
            if (!StockManager.Instance.RoomAvailable()) return;

            VisualEffect();

            StockManager.Instance.AddPiece(PieceType.BISHOP, transform.position);
        }


        #endregion
    }
}
