/*
 * Counts captures made by phantom pieces, as reported by SelectionManager's OnCapture, in
 * DataManager's data. It calls the inherited Unlock once the count reaches
 * m_PieceToBeCapturedToUnlock.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Necromancer_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PieceToBeCapturedToUnlock = 20;

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour capturedPiece, TileBehaviour __)
        {
            // Only the first argument's phantom modifier decides; the captured piece and the tile
            // are not read.
            if (!piece.Modifier.IsPhantom)
                return;

            DataManager.Instance.Data.Necromancer_Unlock++;
            // With the default 20, the twentieth phantom capture unlocks.
            if (DataManager.Instance.Data.Necromancer_Unlock < m_PieceToBeCapturedToUnlock)
                return;

            Unlock();
        }
    }
}
