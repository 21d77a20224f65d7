/*
 * Counts every benediction tile use that TileManager reports in the DataManager Pendant_Unlock
 * counter, whatever the piece or tile, and calls Unlock once the count reaches
 * m_BenedictionTileToTrigger. With the default 20, uses one to nineteen return early and the 20th
 * unlocks.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Pendant_UnlockGambit : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_BenedictionTileToTrigger = 20;

        protected override void SubscribeToEvent()
        {
            TileManager.Instance.OnBenedictionTileUsed += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (TileManager.Instance)
                TileManager.Instance.OnBenedictionTileUsed -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour tile)
        {
            DataManager.Instance.Data.Pendant_Unlock++;
            if (DataManager.Instance.Data.Pendant_Unlock < m_BenedictionTileToTrigger) return;
            Unlock();
        }
    }
}
