using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class KingOfWinter_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_PhantomPieceToCaptureWith = 30;

        protected override void SubscribeToEvent()
        {
            SelectionManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(SelectionManager.Instance)
                SelectionManager.Instance.OnCapture -= CheckIfUnlock;
        }

        /// <summary>
        /// On capture by a phantom piece, so if the capturer is a phantom piece, then work
        /// </summary>
        /// <param name="capturingPiece"></param>
        /// <param name="__"></param>
        /// <param name="___"></param>
        private void CheckIfUnlock(BasePieceBehaviour capturingPiece, BasePieceBehaviour __, TileBehaviour ___)
        {
            // Here the capturing piece is tested, not the captured one. A capture counts only when
            // the capturer is phantom.
            if (!capturingPiece.Modifier.IsPhantom)
                return;

            DataManager.Instance.Data.KingOfWinter_Unlock++;
            // The count is kept on DataManager's data. With the default of 30 phantom captures,
            // the gambit unlocks and this object is destroyed.
            if(DataManager.Instance.Data.KingOfWinter_Unlock >= m_PhantomPieceToCaptureWith)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
            }
        }
    }
}
