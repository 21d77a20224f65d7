/*
 * Adds a king to stock after each promotion and each skipped promotion reported by
 * PromotionManager, if the stock has room. Both events route through Behave and Effect into the
 * base CO_Trigger coroutine with 0.1 seconds.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitThrone : BaseGambit
    {
        private void Start()
        {
            PromotionManager.Instance.OnPromote += Behave;
            PromotionManager.Instance.OnSkipPromotionForRythm += Behave;
        }

        private void OnDestroy()
        {
            if (PromotionManager.Instance)
            {
                PromotionManager.Instance.OnPromote -= Behave;
                PromotionManager.Instance.OnSkipPromotionForRythm -= Behave;
            }
        }

        private void Behave()
        {
            Effect();
        }

        private void Effect()
        {
            StartCoroutine(CO_Trigger(0.1f));
        }

        public override void Trigger()
        {
            // Room is checked here, when Trigger runs, rather than in the event handler.
            if (!StockManager.Instance.RoomAvailable())
                return;

            VisualEffect();
            StockManager.Instance.AddPiece(PieceType.KING, transform.position);
        }
    }
}
