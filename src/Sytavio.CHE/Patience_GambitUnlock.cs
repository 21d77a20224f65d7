/*
 * Unlocks the gambit as soon as BossManager raises onWinClock, with no counter or condition; the
 * handler is added and removed through the base unlocker's subscribe hooks.
 */
namespace Sytavio.CHE
{
    public class Patience_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            BossManager.Instance.onWinClock += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
		{
            if(BossManager.Instance)
                BossManager.Instance.onWinClock -= CheckIfUnlock;
        }

        private void CheckIfUnlock()
        {
            Unlock();
        }
    }
}
