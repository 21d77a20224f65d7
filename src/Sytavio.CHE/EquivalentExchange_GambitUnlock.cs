/*
 * Unlocks the gambit the first time a gambit whose ID is "philosopher" is sold, through
 * SellManager's sell-gambit event, then destroys this GameObject.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class EquivalentExchange_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SingletonMonoBehaviour<SellManager>.Instance)
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit -= CheckIfUnlock;
        }

        private void CheckIfUnlock(GambitBehaviour gambit)
        {
            // This is an exact, case-sensitive string comparison, and no counter is kept, so a
            // single matching sale is enough.
            if(!gambit.Info.ID.Equals("philosopher")) return;
            
            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(this.gameObject);
        }
    }
}
