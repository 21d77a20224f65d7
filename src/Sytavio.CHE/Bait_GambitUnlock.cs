/*
 * Counts OnThreaten events from PieceManager in DataManager.Data.BaitUnlock and unlocks m_GambitId
 * once that count reaches m_BaitUnlockCount. It then destroys the object, and the base OnDestroy
 * removes the handler.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Bait_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_BaitUnlockCount = 30;


        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            PieceManager.Instance.OnThreaten += IncreaseBaitUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (PieceManager.Instance) PieceManager.Instance.OnThreaten -= IncreaseBaitUnlock;
        }

        #endregion

        #region -                   FUNCTION

        private void IncreaseBaitUnlock(BasePieceBehaviour _)
        {
            // The threatened piece is ignored, so every threat counts; with the default 30, the
            // thirtieth threat unlocks.
            DataManager.Instance.Data.BaitUnlock++;

            if (DataManager.Instance.Data.BaitUnlock >= m_BaitUnlockCount)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
        
        
    }
}
