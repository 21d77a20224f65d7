/*
 * After a player promotion, or a promotion skipped for rhythm, waits 0.2 seconds. Then, if the
 * stock has room and a chance roll succeeds, it adds a pawn to the stock from this gambit's
 * position. Both events route to the same coroutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Caterpillar : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 4;

        private void Start()
        {
            PromotionManager.Instance.OnPromotePlayer += Behave;
            PromotionManager.Instance.OnSkipPromotionForRythm += Behave;
        }

        private void OnDestroy()
        {
            if (PromotionManager.Instance)
            {
                PromotionManager.Instance.OnPromotePlayer -= Behave;
                PromotionManager.Instance.OnSkipPromotionForRythm -= Behave;
            }
        }

        /// <summary>
        /// The promoted type is ignored, so both events take the same path.
        /// </summary>
        private void Behave(PieceType a) => Behave();
        private void Behave() => StartCoroutine(CO_Effect());

        private IEnumerator CO_Effect()
        {
            yield return new WaitForSeconds(0.2f);

            // Checked after the delay, so it reflects the stock at that moment; with no room
            // neither the roll nor Nope happens.
            if (StockManager.Instance.RoomAvailable())
            {
                if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "CATERPILLAR_CHANCE"))
                {
                    m_Gambit.Nope();
                    yield break;
                }

                //call stock manager add pawn
                StockManager.Instance.AddPiece(PieceType.PAWN, transform.position, false);

                Trigger();
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
