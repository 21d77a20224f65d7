/*
 * Unlocks m_GambitId on the first piece protection reported by PieceManager while CrumbleManager
 * is in crumble mode; no counter is kept.
 */
namespace Sytavio.CHE
{
    public class Bunker_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        private bool m_Unlocked = false;
      
        #endregion
      
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            PieceManager.Instance.OnProtectPiece += CheckIfUnlockBunker;
        }

        protected override void UnSubscribeToEvent()
        {
            if (PieceManager.Instance)
            {
                PieceManager.Instance.OnProtectPiece -= CheckIfUnlockBunker;
            }
        }

        private void CheckIfUnlockBunker(BasePieceBehaviour obj)
        {
            if(!CrumbleManager.Instance.CrumbleMode)
                return;
            
            // Destroy takes effect at the end of the frame, so this handler can still be called
            // again in the same frame; m_Unlocked stops a second UnlockGambit call.
            if(m_Unlocked)
                return;
            
            m_Unlocked = true;
            GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }

        #endregion
    }
}
