/*
 * When the game enters INGAME straight from BOARD_PLACEMENT, counts the queens in StockManager's
 * places and unlocks the gambit if it finds at least three. No progress is stored, so each
 * qualifying transition recounts from zero.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Goddess_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<GameManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(State state)
        {
            var counter = 0;
            if(!state.Equals(State.INGAME)) return;
            if(!SingletonMonoBehaviour<GameManager>.Instance.PreviousState.Equals(State.BOARD_PLACEMENT)) return;
            
            foreach (var place in SingletonMonoBehaviour<StockManager>.Instance.Places)
            {
                if(place.Piece == null) continue;
                if(!place.Piece.GetPieceType().Equals(PieceType.QUEEN)) continue;
                counter++;

                // The threshold is fixed: with queens in places 1, 4 and 6, the third one found
                // triggers the unlock and the scan stops, while empty places were skipped above.
                if (counter < 3) continue;
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
                return;
            }
        }
    }
}
