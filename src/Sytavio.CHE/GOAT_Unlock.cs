/*
 * Counts moves made by knights, or by promoted pieces while GambitManager's Pegasus flag is
 * active. It unlocks the gambit once the DataManager counter reaches the serialized target
 * (default 50).
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GOAT_Unlock : BaseGambitUnlocker
    {
        [UnityEngine.SerializeField] private int m_MoveToPerform = 50;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour tileBehaviour)
        {
            // A promoted piece counts only if PegasusActivated is true at the moment of the move;
            // otherwise only knight moves count, and the destination tile is not used.
            if (piece.GetPieceType() == PieceType.KNIGHT || 
                (piece.Modifier.IsPromoted && SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated))
            {
                Sytavio.Core.DataManager.Instance.Data.GOAT_Unlock++;

                if (!(Sytavio.Core.DataManager.Instance.Data.GOAT_Unlock >= m_MoveToPerform)) return;

                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }
    }
}
