/*
 * Unlocks m_GambitId the first time GambitManager reports an opened gachapon whose rarity is
 * LEGENDARY, then destroys itself. Other rarities return early and no count is kept, so a single
 * legendary result is enough.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class CaveOfWander_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            GambitManager.Instance.OnOpenGachapon += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (GambitManager.Instance) GambitManager.Instance.OnOpenGachapon -= CheckIfUnlock;
        }

        #endregion
        
        #region -                   FUNCTION

        private void CheckIfUnlock(Rarity rarity)
        {
            if(rarity != Rarity.LEGENDARY) return;

            GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }

        #endregion
    }
}
