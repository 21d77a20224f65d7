/*
 * Increments the DataManager ResurrectionStone_Unlock counter on each phantom tile use that
 * TileManager reports, for any piece or tile, and calls Unlock once it reaches
 * m_PhantomTilesToTrigger. With the default 10, uses one to nine return early and the tenth
 * unlocks.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ResurrectionStone_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PhantomTilesToTrigger = 10;

        protected override void SubscribeToEvent()
        {
            TileManager.Instance.OnPhantomTileUsed += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(TileManager.Instance)
                TileManager.Instance.OnPhantomTileUsed -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour __)
        {
            DataManager.Instance.Data.ResurrectionStone_Unlock++;
            if (DataManager.Instance.Data.ResurrectionStone_Unlock < m_PhantomTilesToTrigger) return;
            Unlock();
        }
    }
}
