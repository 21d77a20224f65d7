/*
 * Counts purchases reported by ChessDataManager's OnTokenBuy, but only purchases of GAMBIT tokens,
 * in DataManager's data. It calls the inherited Unlock once the count reaches m_TimeToUseGachapon.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class LuckyCoin_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_TimeToUseGachapon = 30;

        protected override void SubscribeToEvent()
        {
            ChessDataManager.Instance.OnTokenBuy += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(ChessDataManager.Instance)
                ChessDataManager.Instance.OnTokenBuy -= CheckIfUnlock;
        }

        private void CheckIfUnlock(TokenType tokenType)
        {
            // Purchases of any other token type are ignored and never counted.
            if (tokenType != TokenType.GAMBIT)
                return;

            DataManager.Instance.Data.LuckyCoin_Unlock++;
            // With the default 30, the thirtieth gambit token purchase unlocks.
            if(DataManager.Instance.Data.LuckyCoin_Unlock >= m_TimeToUseGachapon)
            {
                Unlock();
            }
        }
    }
}
