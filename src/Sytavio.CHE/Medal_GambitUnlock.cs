/*
 * Counts captures made by promoted pieces, as reported by SelectionManager's OnCapture, in
 * DataManager's data. It calls the inherited Unlock once the count reaches
 * m_PieceToCaptureOnPromotion.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Medal_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PieceToCaptureOnPromotion = 10;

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
            // Only the first argument's promoted modifier matters; the other piece and the tile
            // are ignored.
            if (!piece.Modifier.IsPromoted)
                return;

            DataManager.Instance.Data.Medal_Unlock++;
            // With the default 10, the tenth capture by a promoted piece unlocks.
            if (DataManager.Instance.Data.Medal_Unlock < m_PieceToCaptureOnPromotion)
                return;

            Unlock();
        }
    }
}
