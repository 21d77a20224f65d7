/*
 * Counts player promotions toward a gambit unlock, keeping the total on DataManager's data and
 * unlocking once it reaches m_PromotionToPerform (default 20). A promotion counts only if, when
 * the event fires, the white pieces still include at least one pawn.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Anna_Unlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PromotionToPerform = 20;
        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer -= CheckIfUnlock;
            }
        }

        private void CheckIfUnlock(PieceType pieceType)
        {
            // Set when any white piece is a pawn; with no pawn found, the promotion is ignored and
            // the total stays as it was.
            bool appel = false;
            foreach (BasePieceBehaviour basePieceBehaviour in SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                if (basePieceBehaviour.GetPieceType() == PieceType.PAWN)
                {
                    appel = true;
                }
            }

            if (!appel)
            {
                return;
            }


            DataManager.Instance.Data.Anna_Unlock += 1;

            // Checked after each counted promotion, so with the default 20 the twentieth counted
            // one unlocks.
            if (DataManager.Instance.Data.Anna_Unlock >= m_PromotionToPerform)
            {
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
                return;
            }
        }
    }
}
