/*
 * On every wait event from WaitManager, scans EnemyManager's enemy pieces and unlocks the gambit
 * the first time any of them has a non-empty threatened list. The m_Unlocked flag stops a second
 * unlock between the unlock call and the object's destruction.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ImpossibleChoice_GambitUnlock : BaseGambitUnlocker
    {
        /// <summary>
        /// Set before Unlock, so any later OnWait call that arrives before Unity's deferred Destroy
        /// takes effect returns early.
        /// </summary>
        private bool m_Unlocked = false;

        protected override void SubscribeToEvent()
        {
            WaitManager.Instance.OnWait += Behave;
        }

        protected override void UnSubscribeToEvent()
        {
            if(WaitManager.Instance)
                WaitManager.Instance.OnWait -= Behave;
        }

        /// <summary>
        /// On wait, unlocks as soon as any enemy piece threatens at least one piece
        /// </summary>
        private void Behave()
        {
            if (m_Unlocked)
                return;

            foreach(var piece in EnemyManager.Instance.EnemyPieces)
            {
                if(piece.ThreatenBehaviour.TreathenPieces.Count > 0)
                {
                    m_Unlocked = true;
                    Unlock();
                    // One threatening piece is enough, so the scan stops here.
                    break;
                }
            }
        }

        private void Unlock()
        {
            GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
