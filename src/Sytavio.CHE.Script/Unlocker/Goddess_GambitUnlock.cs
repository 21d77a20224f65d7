using Sytavio.Core;
using blu = Sytavio.Core;

namespace Sytavio.CHE
{
    public class Goddess_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<blu.GameManager>.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<blu.GameManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<blu.GameManager>.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(blu.State state)
        {
            var counter = 0;
            if(!state.Equals(blu.State.INGAME)) return;
            if(!blu.SingletonMonoBehaviour<blu.GameManager>.Instance.PreviousState.Equals(blu.State.BOARD_PLACEMENT)) return;
            
            foreach (var VARIABLE in blu.SingletonMonoBehaviour<StockManager>.Instance.Places)
            {
                if(VARIABLE.Piece == null) continue;
                if(!VARIABLE.Piece.GetPieceType().Equals(PieceType.QUEEN)) continue;
                counter++;

                if (counter < 3) continue;
                blu.SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
                return;
            }
        }
    }
}
