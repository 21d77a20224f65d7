/*
 * Counts captures made by knights, as reported by SelectionManager's OnCapture, in DataManager's
 * data. It calls the inherited Unlock once the count reaches m_PieceToCaptureWithKnight.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Makibishi_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PieceToCaptureWithKnight = 20;

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= CheckIfUnlock;
        }
        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour arg2, TileBehaviour arg3)
        {
            // Only the first argument's type is checked; the second piece and the tile are not
            // read.
            if (piece.GetPieceType() != PieceType.KNIGHT)
                return;

            DataManager.Instance.Data.Makibishi_Unlock++;
            // With the default 20, captures one to 19 are only counted and the twentieth unlocks.
            if (DataManager.Instance.Data.Makibishi_Unlock < m_PieceToCaptureWithKnight)
                return;

            Unlock();
        }
    }
}
