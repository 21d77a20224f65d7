/*
 * Counts OnProtectPiece events from PieceManager in DataManager's data. Once the count reaches
 * m_PieceToProtect, it unlocks m_GambitId and destroys this object. The piece passed with the
 * event is never inspected.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class HeroArmor_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PieceToProtect = 30;

        protected override void SubscribeToEvent()
        {
            PieceManager.Instance.OnProtectPiece += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(PieceManager.Instance)
                PieceManager.Instance.OnProtectPiece -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour obj)
        {
            DataManager.Instance.Data.HeroArmor_Unlock++;
            // With the default 30, the 30th protection unlocks.
            if(DataManager.Instance.Data.HeroArmor_Unlock >= m_PieceToProtect)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }
    }
}
