/*
 * Counts bishop sales in the DataManager Reincarnation_Unlock counter and ignores other piece
 * types. It calls Unlock once the count reaches m_BishopToSell; with the default 20, the 20th
 * bishop sold unlocks the gambit.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Reincarnation_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_BishopToSell = 20;

        protected override void SubscribeToEvent()
        {
            SellManager.Instance.OnSellPiece += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SellManager.Instance)
                SellManager.Instance.OnSellPiece -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece)
        {
            if (piece.GetPieceType() != PieceType.BISHOP) return;

            DataManager.Instance.Data.Reincarnation_Unlock++;

            if(DataManager.Instance.Data.Reincarnation_Unlock >= m_BishopToSell)
            {
                Unlock();
                return;
            }
        }
    }
}
