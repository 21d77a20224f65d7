/*
 * Counts placements of gold tiles, through TileManager's place-tile event, and unlocks the gambit
 * once the DataManager counter reaches the serialized target (default 30).
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GoldenIdol_GambitUnlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_GoldenTileToPlace = 30;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<TileManager>.Instance.OnPlaceTile += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<TileManager>.Instance)
            {
                Sytavio.Core.SingletonMonoBehaviour<TileManager>.Instance.OnPlaceTile -= CheckIfUnlock;
            }
        }

        private void CheckIfUnlock(TileType tile)
        {
            // Only the tile type is passed, so any TileType.GOLD placement counts and every other
            // type returns without touching the counter.
            if (!tile.Equals(TileType.GOLD)) return;
            
            DataManager.Instance.Data.GoldenIdol_Unlock++;

            if (!(DataManager.Instance.Data.GoldenIdol_Unlock >= m_GoldenTileToPlace)) return;

            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
