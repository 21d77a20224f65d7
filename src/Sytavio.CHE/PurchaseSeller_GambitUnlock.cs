/*
 * Each time a bishop is sold, calls ChanceManager.ComputeChance with the values and key shown and
 * unlocks the gambit when it succeeds. Other piece types and failed rolls record nothing, so every
 * bishop sale is a separate try.
 */
namespace Sytavio.CHE
{
    public class PurchaseSeller_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            SellManager.Instance.OnSellPiece += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SellManager.Instance)
                SellManager.Instance.OnSellPiece -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour basePieceBehaviour)
        {
            if (basePieceBehaviour.GetPieceType() != PieceType.BISHOP) return;

            if (!ChanceManager.Instance.ComputeChance(1f, 20f, "PURCHASE_SELLER_CHANCE")) return;
            Unlock();
        }
    }
}
