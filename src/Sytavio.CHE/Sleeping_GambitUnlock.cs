/*
 * When play begins straight after board placement, unlocks the gambit if StockManager reports
 * exactly seven pieces in stock; six or eight do not count. No count is kept, so the condition is
 * judged afresh at each game start.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Sleeping_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            GameManager.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(State state)
        {
            if (state != State.INGAME) return;
            if (GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                if(StockManager.Instance.GetPieceInStockCount() == 7)
                {
                    Unlock();
                }
            }
        }
    }
}
