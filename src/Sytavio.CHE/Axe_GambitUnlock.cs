/*
 * Counts SelectionManager captures made while CrumbleManager's crumble mode is on, keeping the
 * total on DataManager's data, and unlocks a gambit once it reaches m_AxeUnlockCount (default 10).
 */
using Sytavio.Core;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Axe_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_AxeUnlockCount = 10;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += IncreaseAxe_Unlock;
        }


        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= IncreaseAxe_Unlock;
            }
        }

        private void IncreaseAxe_Unlock(BasePieceBehaviour a, BasePieceBehaviour __, TileBehaviour ___)
        {
            // Captures outside crumble mode are ignored and leave the total unchanged.
            if (!SingletonMonoBehaviour<CrumbleManager>.Instance.CrumbleMode)
            {
                return;
            }

            DataManager.Instance.Data.AxeUnlock += 1;

            // With the default 10, the tenth capture counted in crumble mode unlocks.
            if (DataManager.Instance.Data.AxeUnlock >= m_AxeUnlockCount)
            {
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
                return;
            }
        }
    }
}
