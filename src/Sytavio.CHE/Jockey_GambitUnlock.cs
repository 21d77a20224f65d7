/*
 * Counts OnCrumble events from CrumbleManager in the Jokey_Unlock field of DataManager's data. It
 * calls the inherited Unlock once the count reaches m_CrumbleModeToEnterToUnlock.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Jockey_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        int m_CrumbleModeToEnterToUnlock = 10;

        protected override void SubscribeToEvent()
        {
            CrumbleManager.Instance.OnCrumble += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(CrumbleManager.Instance)
                CrumbleManager.Instance.OnCrumble -= CheckIfUnlock;
        }

        private void CheckIfUnlock()
        {
            DataManager.Instance.Data.Jokey_Unlock++;
            // Below the threshold the event is only counted. With the default 10, the tenth
            // crumble unlocks.
            if(DataManager.Instance.Data.Jokey_Unlock < m_CrumbleModeToEnterToUnlock)
                return;

            Unlock();
        }
    }
}
