/*
 * Counts captures made by a queen, or by a bishop while GambitManager's PopeEnable is on, that
 * leave no black pieces on the board. Each one adds one to DataManager.Data.Beth_Unlock, and
 * reaching m_CaptureToPerform unlocks m_GambitId.
 */
using System.Collections;

using Sytavio.Core;

using UnityEngine;

namespace Sytavio.CHE
{
    public class Beth_Unlock : BaseGambitUnlocker
    {
        #region -                   MEMBER

        [SerializeField] private int m_CaptureToPerform = 7;
        
        #endregion
        
        #region -                   BaseUnlocker

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SelectionManager.Instance) SelectionManager.Instance.OnCapture -= CheckIfUnlock;
        }
        
        #endregion
        
        #region -                   UNLOCKER

        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour capturedPiece, TileBehaviour __)
        {
            bool isQueen = piece.GetPieceType() == PieceType.QUEEN;
            bool isBishop = piece.GetPieceType() == PieceType.BISHOP && GambitManager.Instance.PopeEnable;
            
            if(!isQueen && !isBishop) return;

            // The board is not examined inside the capture handler; a coroutine waits 0.2 seconds
            // and then counts the black pieces, so the check runs on the board as it stands at
            // that later moment.
            StartCoroutine(CO_CheckIfUnlock());
        }

        private IEnumerator CO_CheckIfUnlock()
        {
            yield return new WaitForSeconds(0.2f);

            // A capture that leaves any black piece standing adds nothing; with the default 7,
            // seven board-clearing captures are required.
            if (PieceManager.Instance.GetBlackPieces().Count == 0)
            {
                DataManager.Instance.Data.Beth_Unlock++;
                    
                    if (DataManager.Instance.Data.Beth_Unlock >= m_CaptureToPerform)
                    {
                        GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                        Destroy(gameObject);
                    }
            }
        }
        
        #endregion
    }
}
