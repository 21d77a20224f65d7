/*
 * Counts every token bought, of any TokenType, reported by ChessDataManager's OnTokenBuy, in
 * DataManager.Data.CommercialGesture_Unlock. It unlocks m_GambitId once the count reaches
 * m_TokenToBuyBeforeUnlock, then destroys itself.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class CommercialGesture_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_TokenToBuyBeforeUnlock = 10;
      
        #endregion
      
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            ChessDataManager.Instance.OnTokenBuy += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (ChessDataManager.Instance) ChessDataManager.Instance.OnTokenBuy -= CheckIfUnlock;
        }

        #endregion
        
        #region -                   FUNCTION

        private void CheckIfUnlock(TokenType _)
        {
            DataManager.Instance.Data.CommercialGesture_Unlock++;

            // With the default 10, the tenth purchase unlocks; the token type is ignored, so every
            // purchase counts the same.
            if (DataManager.Instance.Data.CommercialGesture_Unlock >= m_TokenToBuyBeforeUnlock)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
    }
}
