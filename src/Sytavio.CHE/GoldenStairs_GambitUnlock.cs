/*
 * Counts golden tile uses toward a gambit unlock. Each OnGoldenTileUsed event from TileManager
 * adds one to a counter kept in DataManager's data, and reaching the serialized threshold unlocks
 * m_GambitId and destroys this object.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GoldenStairs_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_GoldenTileToTrigger = 30;

        protected override void SubscribeToEvent()
        {
            TileManager.Instance.OnGoldenTileUsed += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            // TileManager may already be destroyed at this point, so the handler is only removed
            // while that Unity object still exists.
            if(TileManager.Instance)
                TileManager.Instance.OnGoldenTileUsed -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour basePieceBehaviour, TileBehaviour tileBehaviour)
        {
            // Both event arguments are ignored, so every golden tile use counts. With the default
            // 30, the 30th use unlocks.
            DataManager.Instance.Data. GoldenStairs_Unlock++;
            if (DataManager.Instance.Data.GoldenStairs_Unlock >= m_GoldenTileToTrigger)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }
    }
}
