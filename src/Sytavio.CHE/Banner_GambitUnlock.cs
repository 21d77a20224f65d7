/*
 * Counts rook protections reported by PieceManager's OnProtectPiece in
 * DataManager.Data.BannerUnlock. It unlocks m_GambitId when the count reaches m_BannerUnlockCount,
 * after which the unlocker destroys itself.
 */
using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Banner_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_BannerUnlockCount = 10;
      
        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            PieceManager.Instance.OnProtectPiece += IncreaseProtectUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (PieceManager.Instance) PieceManager.Instance.OnProtectPiece -= IncreaseProtectUnlock;
        }

        #endregion
        
        #region -                   FUNCTION

        private void IncreaseProtectUnlock(BasePieceBehaviour piece)
        {
            // Protections of any other piece type return here and leave the counter unchanged, so
            // with the default 10 it takes ten rook protections.
            if (piece.GetPieceType() != PieceType.ROOK) return;

            DataManager.Instance.Data.BannerUnlock++;
            
            if (DataManager.Instance.Data.BannerUnlock >= m_BannerUnlockCount)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }

        #endregion
        
    }
}
