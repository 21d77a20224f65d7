/*
 * Counts wins reached within seven rounds: on entering the WIN state it checks RoundCount and,
 * when that is 7 or less, increments SavageMat_Unlock in DataManager data. Once that count reaches
 * m_WinCountToPerform, 20 by default, it unlocks the gambit through GambitUnlockManager and
 * destroys its own GameObject.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class SavageMat_Unlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_WinCountToPerform = 20;

        protected override void SubscribeToEvent()
        {
            GameManager.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(State state)
        {
            if (state != State.WIN) return;
            if (DataManager.Instance.Data.RoundCount <= 7)
            {
                DataManager.Instance.Data.SavageMat_Unlock++;
                if (DataManager.Instance.Data.SavageMat_Unlock >= m_WinCountToPerform)
                {
                    GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                    Destroy(this.gameObject);
                    return;
                }
            }
        }
    }
}
