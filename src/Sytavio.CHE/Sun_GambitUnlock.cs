/*
 * Counts player promotions in DataManager.Instance.Data.Sun_Unlock and unlocks the gambit once the
 * count reaches m_PromotionToKingToPerform.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Sun_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PromotionToKingToPerform = 5;

        #region Subscribe Events

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer -= CheckIfUnlock;
            }
        }

        #endregion Subscribe Events

        private void CheckIfUnlock(PieceType piece)
        {
            // A promotion to king always counts. While the GambitManager's AnarchistEnable is
            // true, a promotion to any type counts too. Other promotions leave the counter
            // unchanged. With the default of 5, the fifth counted promotion unlocks.
            if (piece == PieceType.KING || SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable)
            {
                DataManager.Instance.Data.Sun_Unlock++;

                if (DataManager.Instance.Data.Sun_Unlock < m_PromotionToKingToPerform)
                {
                    return;
                }

                Unlock();
            }
        }
    }
}
