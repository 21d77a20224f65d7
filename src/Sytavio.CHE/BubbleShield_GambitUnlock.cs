/*
 * Counts shield tile placements reported by TileManager's OnPlaceTile in
 * DataManager.Data.BubbleShieldUnlock. It unlocks m_GambitId once the count reaches
 * m_PieceToProtect, then destroys the unlocker.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class BubbleShield_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_PieceToProtect = 30;

        #endregion

        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            TileManager.Instance.OnPlaceTile += IncreaseBubbleShieldCounter;
        }

        protected override void UnSubscribeToEvent()
        {
            if (TileManager.Instance) TileManager.Instance.OnPlaceTile -= IncreaseBubbleShieldCounter;
        }
        
        #endregion
        
        #region -                   FUNCTION

        private void IncreaseBubbleShieldCounter(TileType tile)
        {
            // Placements of any other TileType are ignored, so only shield tiles move the counter;
            // with the default 30, the thirtieth shield placement unlocks.
            if(tile != TileType.SHIELD) return;
            
            DataManager.Instance.Data.BubbleShieldUnlock++;

            if (DataManager.Instance.Data.BubbleShieldUnlock >= m_PieceToProtect)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
    }
}
