/*
 * Listens to ChessDataManager's OnCoinIncreased and calls the base Unlock helper as soon as Coins
 * is at least m_CoinToReach; no count is kept.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class Billionaire_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_CoinToReach = 300;
        
        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            ChessDataManager.Instance.OnCoinIncreased += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (ChessDataManager.Instance) ChessDataManager.Instance.OnCoinIncreased -= CheckIfUnlock;
        }

        #endregion
        
        #region -                   FUNCTION

        private void CheckIfUnlock()
        {
            // With the default 300, a coin total of 299 returns early and 300 unlocks.
            if(ChessDataManager.Instance.Coins < m_CoinToReach) return;

            Unlock();
        }

        #endregion
    }
}
