/*
 * Counts captures reported by SelectionManager whose second piece argument has the trapped
 * modifier, storing the count in DataManager's data. When the count reaches
 * m_TrappedPieceToCapture, m_GambitId is unlocked and this object is destroyed.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class HunterTrophy_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_TrappedPieceToCapture = 30;

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= CheckIfUnlock;
        }

        /// <summary>
        /// On capturing a trapped piece
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="piece"></param>
        /// <param name="__"></param>
        private void CheckIfUnlock(BasePieceBehaviour arg1, BasePieceBehaviour piece, TileBehaviour __)
        {
            // Captures of untrapped pieces return before the counter changes, so they never count
            // toward the threshold.
            if (!piece.Modifier.IsTrapped)
                return;

            DataManager.Instance.Data.HunterTrophy_Unlock++;
            // With the default 30, the 30th trapped capture unlocks.
            if(DataManager.Instance.Data.HunterTrophy_Unlock >= m_TrappedPieceToCapture)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }
    }
}
