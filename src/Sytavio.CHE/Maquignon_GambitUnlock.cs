/*
 * Counts knights sold, as reported by SellManager's OnSellPiece, in the Monger_Unlock field of
 * DataManager's data. It calls the inherited Unlock once the count reaches m_KnightToSell.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Maquignon_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_KnightToSell = 10;

        protected override void SubscribeToEvent()
        {
            SellManager.Instance.OnSellPiece += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SellManager.Instance)
                SellManager.Instance.OnSellPiece -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour basePieceBehaviour)
        {
            // Sales of other piece types return before the counter changes.
            if (basePieceBehaviour.GetPieceType() != PieceType.KNIGHT)
                return;

            DataManager.Instance.Data.Monger_Unlock++;
            // With the default 10, the tenth knight sale unlocks.
            if(DataManager.Instance.Data.Monger_Unlock >= m_KnightToSell)
            {
                Unlock();
            }
        }
    }
}
