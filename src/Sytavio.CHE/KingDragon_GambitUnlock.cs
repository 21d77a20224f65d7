/*
 * Unlocks the gambit as soon as GameManager's state changes to RESULT. Other state changes are
 * ignored, and nothing is counted.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class KingDragon_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            GameManager.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(GameManager.Instance)
                GameManager.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(State state)
        {
            // No condition beyond the state value is checked.
            if(state != State.RESULT)
                return;
            

            Unlock();
        }
    }
}
