/*
 * On each in-game placement of a knight, calls ChanceManager.ComputeChance with the values and key
 * shown and unlocks the gambit when it succeeds. Other pieces return early and nothing is counted,
 * so each knight placement is a separate try.
 */
namespace Sytavio.CHE
{
    public class ShowJumping_GambitUnlock : BaseGambitUnlocker
	{
        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour tile)
        {
            if (piece.GetPieceType() != PieceType.KNIGHT) return;
            if (!ChanceManager.Instance.ComputeChance(1f, 4f, "SHOW_JUMPING_CHANCE"))
                return;

            Unlock();
        }
    }
}
