/*
 * On every OnCrumble event from CrumbleManager, counts the white bishops and unlocks m_GambitId as
 * soon as at least m_BishopToHaveOnCrumbleMode are found.
 */
namespace Sytavio.CHE
{
    using UnityEngine;

    public class Chamberlain_GambitUnlock : BaseGambitUnlocker
    {
        #region -                   MEMBER
        
        [SerializeField] private int m_BishopToHaveOnCrumbleMode = 4;

        #endregion
        
        #region -                   BaseGambitUnlocker

        protected override void SubscribeToEvent()
        {
            CrumbleManager.Instance.OnCrumble += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (CrumbleManager.Instance) CrumbleManager.Instance.OnCrumble -= CheckIfUnlock;
        }
        
        #endregion

        #region -                   FUNCTION

        private void CheckIfUnlock()
        {
            int compt = 0;
            
            foreach (BasePieceBehaviour piece in PieceManager.Instance.GetWhitePieces())
            {
                if(piece.GetPieceType() == PieceType.BISHOP) compt++;

                // The threshold is tested after each piece, so the unlock fires on the bishop that
                // reaches it. With the default 4, three bishops finish the loop with no unlock and
                // a fourth triggers it; nothing is stored between events.
                if (compt < m_BishopToHaveOnCrumbleMode) continue;
                
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);

                break;
            }
        }

        #endregion
    }
}
