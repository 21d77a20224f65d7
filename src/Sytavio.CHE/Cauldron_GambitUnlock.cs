/*
 * Counts captures made by a bishop, reported by SelectionManager's OnCapture, in
 * DataManager.Data.CauldronUnlock. It unlocks m_GambitId when the count reaches m_PieceToCapture,
 * then destroys itself.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Cauldron_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_PieceToCapture = 10;
        
        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SelectionManager.Instance) SelectionManager.Instance.OnCapture -= CheckIfUnlock;
        }
        
        #endregion

        #region -                   FUNCTION

        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour __)
        {
            // Only the capturing piece matters, and the captured piece and the tile are ignored,
            // so a bishop taking anything counts; with the default 10, the tenth such capture
            // unlocks.
            if(piece.GetPieceType() != PieceType.BISHOP) return;
            
            DataManager.Instance.Data.CauldronUnlock++;
            
            if (DataManager.Instance.Data.CauldronUnlock >= m_PieceToCapture)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
        
    }
}
