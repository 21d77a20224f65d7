/*
 * On each WaitManager wait event, counts the board tiles that report being modified. It unlocks
 * the gambit when at least m_ModifiedTileToHaveToUnlock tiles are modified at that moment. Nothing
 * is stored between waits, so the count is rebuilt from the board every time.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class MagicalBrush_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_ModifiedTileToHaveToUnlock = 20;

        protected override void SubscribeToEvent()
        {
            WaitManager.Instance.OnWait += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(WaitManager.Instance)
                WaitManager.Instance.OnWait -= CheckIfUnlock;
        }

        /// <summary>
        /// Everytime you wait, it will check if the number of modified tile is descent enough
        /// </summary>
        private void CheckIfUnlock()
        {
            int numberOfModifiedTile = 0;
            TileBehaviour[,] tile = BoardManager.Instance.Board;
            // The bounds come from the array itself, so a board of any size, including one with
            // non-zero lower bounds, is walked in full.
            int maxIndex0 = tile.GetUpperBound(0);
            int maxIndex1 = tile.GetUpperBound(1);
            for(int i = tile.GetLowerBound(0);i <= maxIndex0;i++)
            {
                for(int j = tile.GetLowerBound(1);j <= maxIndex1;j++)
                {
                    if (tile[i,j].IsModified())
                        numberOfModifiedTile++;
                }
            }

            // With the default 20, a board holding 19 modified tiles returns and one holding 20
            // unlocks.
            if (numberOfModifiedTile < m_ModifiedTileToHaveToUnlock)
                return;

            Unlock();
        }
    }
}
