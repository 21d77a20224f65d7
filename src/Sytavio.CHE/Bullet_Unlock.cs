/*
 * On each OnSkip from EnemyManager, adds one to DataManager.Data.HyperBullet_Unlock if the player
 * holds no more than m_MoneyMaxToUnlock coins. It unlocks m_GambitId once that count reaches
 * m_TurnToSkip.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Bullet_Unlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_MoneyMaxToUnlock = 10;
        [SerializeField] private int m_TurnToSkip = 20;
        
        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            EnemyManager.Instance.OnSkip += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (EnemyManager.Instance) EnemyManager.Instance.OnSkip -= CheckIfUnlock;
        }

        #endregion

        #region -                   FUNCTION

        private void CheckIfUnlock()
        {
            // The limit is inclusive: with the default 10, a skip at 10 coins counts and one at 11
            // does not; a skip that does not count leaves the total as it was.
            if(ChessDataManager.Instance.Coins > m_MoneyMaxToUnlock) return;

            DataManager.Instance.Data.HyperBullet_Unlock++;

            if (DataManager.Instance.Data.HyperBullet_Unlock >= m_TurnToSkip)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion

    }
}
