/*
 * Adds one to the DataManager OldShield_Unlock counter each time the game state becomes LOSE, and
 * calls Unlock once that counter is at least 5, for example on the fifth recorded loss.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class OldShield_UnlockGambit : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            GameManager.Instance.onStateChanged += CheckIfUnlock;
        }

        private void CheckIfUnlock(State state)
        {
            if (state != State.LOSE) return;
            DataManager.Instance.Data.OldShield_Unlock++;
            if(DataManager.Instance.Data.OldShield_Unlock >= 5)
            {
                Unlock();
            }
        }

        protected override void UnSubscribeToEvent()
        {
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= CheckIfUnlock;
        }
    }
}
