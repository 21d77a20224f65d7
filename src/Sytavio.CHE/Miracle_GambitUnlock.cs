/*
 * Counts captures of pieces with the benediction modifier, as reported by EnemyManager's
 * OnCapture, in DataManager's data. It calls the inherited Unlock once the count reaches
 * m_PieceToBeCapturedToUnlock.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Miracle_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PieceToBeCapturedToUnlock = 20;

        protected override void SubscribeToEvent()
        {
            EnemyManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(EnemyManager.Instance)
                EnemyManager.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            // Only the second argument's modifier is checked; captures of pieces without
            // benediction are ignored.
            if (!capturedPiece.Modifier.IsBenediction)
                return;

            DataManager.Instance.Data.Miracle_Unlock++;
            // With the default 20, the twentieth such capture unlocks.
            if (DataManager.Instance.Data.Miracle_Unlock < m_PieceToBeCapturedToUnlock)
                return;

            Unlock();
        }
    }
}
