/*
 * On each player promotion, scans the whole board grid counting benediction tiles and unlocks the
 * gambit as soon as the count reaches the serialized threshold (default 8). Nothing is stored
 * between promotions, because the count is rebuilt from the board every time.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Fairy_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_BenedictionTileToHaveOnPromotion = 8;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
                SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer -= CheckIfUnlock;
        }

        private void CheckIfUnlock(PieceType _)
        {
            int counter = 0;

            var tiles = SingletonMonoBehaviour<BoardManager>.Instance.Board;

            // GetLowerBound and GetUpperBound let the loops cover the 2D array at any size, and
            // both upper bounds are inclusive.
            var maxRow = tiles.GetUpperBound(0);
            var maxCol = tiles.GetUpperBound(1);
            
            for (int i = tiles.GetLowerBound(0); i <= maxRow; i++)
            {
                for (int j = tiles.GetLowerBound(1); j <= maxCol; j++)
                {
                    if(tiles[i, j].IsBenediction)
                        counter++;
                    
                    // The threshold is tested after every cell, so the scan stops at the cell that
                    // brings the count to 8 instead of finishing the board.
                    if(counter < m_BenedictionTileToHaveOnPromotion)
                        continue;
                    
                    SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                    Destroy(gameObject);
                    return;
                }
            }
        }
    }
}
