/*
 * Counts gambit sales from SellManager's OnSellGambit in DataManager.Data.CopyCat_Unlock and calls
 * the base Unlock helper once the count reaches m_GambitToSellToUnlock.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Copycat_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_GambitToSellToUnlock = 10;
        
        #endregion

        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            SellManager.Instance.OnSellGambit += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SellManager.Instance) SellManager.Instance.OnSellGambit -= CheckIfUnlock;
        }
        
        #endregion
        
        #region -                   FUNCTION

        private void CheckIfUnlock(GambitBehaviour _)
        {
            DataManager.Instance.Data.CopyCat_Unlock++;
            
            // The count grows before the test, so with the default 10 the tenth sale passes;
            // Bribe_GambitUnlock listens to the same event with its own counter.
            if(DataManager.Instance.Data.CopyCat_Unlock < m_GambitToSellToUnlock) return;
            
            Unlock();
        } 

        #endregion
        
    }
}
