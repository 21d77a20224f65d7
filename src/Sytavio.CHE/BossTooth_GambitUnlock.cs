/*
 * Subscribes one handler to all eight boss victory events on BossManager, and on each victory
 * unlocks m_GambitId only when a ChanceManager roll passes. The unsubscription list mirrors the
 * subscription list, so both must change together when a boss event is added.
 */
namespace Sytavio.CHE
{
    public class BossTooth_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            BossManager.Instance.onWinComputer += CheckIfUnlock;
            BossManager.Instance.onWinGeisha += CheckIfUnlock;
            BossManager.Instance.onWinMask += CheckIfUnlock;
            BossManager.Instance.onWinPhantom += CheckIfUnlock;
            BossManager.Instance.onWinClock += CheckIfUnlock;
            BossManager.Instance.onWinFish += CheckIfUnlock;
            BossManager.Instance.onWinDeer += CheckIfUnlock;
            BossManager.Instance.onWinFinal += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(BossManager.Instance)
            {
                BossManager.Instance.onWinComputer -= CheckIfUnlock;
                BossManager.Instance.onWinGeisha -= CheckIfUnlock;
                BossManager.Instance.onWinMask -= CheckIfUnlock;
                BossManager.Instance.onWinPhantom -= CheckIfUnlock;
                BossManager.Instance.onWinClock -= CheckIfUnlock;
                BossManager.Instance.onWinFish -= CheckIfUnlock;
                BossManager.Instance.onWinDeer -= CheckIfUnlock;
                BossManager.Instance.onWinFinal -= CheckIfUnlock;
            }
        }

        #endregion

        #region -                   FUNCTION

        private void CheckIfUnlock()
        {
            // The roll goes through ComputeChance with the key BOSS_TOOTH_CHANCE. This handler
            // stores nothing on a failed roll, so each later boss win is a fresh attempt.
            if(!ChanceManager.Instance.ComputeChance(1, 10, "BOSS_TOOTH_CHANCE")) return;
            
            Unlock();
        }

        #endregion
    }
}
