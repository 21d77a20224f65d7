/*
 * Adds a pawn to the stock at this gambit's position each time the game moves from board placement
 * into play, as long as the stock has room.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GambitPeon : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
        }
        private void Behave(Core.State state)
        {
            // Resuming from a pause or from the run info screen also fires a state change, so
            // those transitions are ignored and cannot grant an extra pawn.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == Core.State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == Core.State.RUN_INFO) return;
            if (state == Core.State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == Core.State.BOARD_PLACEMENT)
                Trigger();
        }
        public override void Trigger()
        {
            if (!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()) return;
            VisualEffect();
            // The pawn spawns at the gambit's own transform, so it appears to fly from the gambit
            // slot rather than from a board piece.
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(PieceType.PAWN, transform.position, false, false, false, false);
        }
    }
}
