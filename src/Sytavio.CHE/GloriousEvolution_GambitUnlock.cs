/*
 * Counts sales of queens, and of bishops while GambitManager's Pope flag is on, and unlocks the
 * gambit once the DataManager counter reaches ten.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GloriousEvolution_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<SellManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece)
        {   
            if(piece.GetPieceType().Equals(PieceType.QUEEN) ||
                (piece.GetPieceType().Equals(PieceType.BISHOP) && SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable)) 
            {
                DataManager.Instance.Data.GloriousEvolution_Unlock++;

                // The threshold here is a fixed 10 rather than a serialized field, so the
                // Inspector can't change it; the tenth qualifying sale unlocks.
                if (DataManager.Instance.Data.GloriousEvolution_Unlock < 10) return;
            
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }
    }
}
