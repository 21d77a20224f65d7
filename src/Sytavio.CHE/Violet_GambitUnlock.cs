/*
 * Counts each wait reported by the WaitManager in DataManager.Instance.Data.Violet_Unlock and
 * unlocks the gambit once the count reaches m_TurnToWaitToUnlock. This class never resets the
 * counter, so waits add up across games. With the default of 20, the twentieth wait unlocks.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Violet_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_TurnToWaitToUnlock = 20;

        #region Subscribe Events

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<WaitManager>.Instance)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= CheckIfUnlock;
            }
        }

        #endregion Subscribe Events

        private void CheckIfUnlock()
        {
            DataManager.Instance.Data.Violet_Unlock++;

            if (DataManager.Instance.Data.Violet_Unlock < m_TurnToWaitToUnlock)
            {
                return;
            }

            Unlock();
        }
    }
}
