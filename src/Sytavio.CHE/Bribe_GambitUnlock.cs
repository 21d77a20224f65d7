/*
 * Counts every gambit sold through SellManager's OnSellGambit in DataManager.Data.BribeUnlock,
 * whichever gambit it is. It unlocks m_GambitId and destroys this object once the count reaches
 * m_BribeCounterUnlock.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Bribe_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_BribeCounterUnlock = 50;
        
        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            SellManager.Instance.OnSellGambit += IncreaseBribeUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SellManager.Instance) SellManager.Instance.OnSellGambit -= IncreaseBribeUnlock;
        }
        
        #endregion
        
        #region -                   FUNCTION

        private void IncreaseBribeUnlock(GambitBehaviour _)
        {
            DataManager.Instance.Data.BribeUnlock++;

            // With the default 50, the fiftieth sale unlocks; Destroy leads to OnDestroy, which
            // removes this handler.
            if (DataManager.Instance.Data.BribeUnlock >= m_BribeCounterUnlock)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
        
    }
}
