/*
 * Counts each benediction tile placed, as reported by TileManager.OnPlaceTile, in the DataManager
 * Priest_Unlock counter, and calls Unlock from the m_BenedictionTileToPlace-th placement on, 20 by
 * default. Other tile types return before the counter changes.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Priest_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_BenedictionTileToPlace = 20;

        protected override void SubscribeToEvent()
        {
            TileManager.Instance.OnPlaceTile += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (TileManager.Instance)
                TileManager.Instance.OnPlaceTile -= CheckIfUnlock;
        }

        private void CheckIfUnlock(TileType tile)
        {
            if (tile != TileType.BENEDICTION) return;

            DataManager.Instance.Data.Priest_Unlock++;

            if (DataManager.Instance.Data.Priest_Unlock >= m_BenedictionTileToPlace)
            {
                Unlock();
                return;
            }
        }
    }
}
