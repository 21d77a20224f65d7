/*
 * Counts capture events whose first piece carries the golden modifier. It unlocks the gambit once
 * the GoldSeeker_Unlock counter on DataManager's data reaches the serialized threshold (default
 * 15).
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GoldenSeeker_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PieceToCaptureWhileBeingGolden = 15;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour __, TileBehaviour ___)
        {
            // Only the first argument's IsGolden flag is checked; the second piece and the tile
            // are ignored, so a golden piece of any type counts.
            if(!piece.Modifier.IsGolden) return;
            Sytavio.Core.DataManager.Instance.Data.GoldSeeker_Unlock++;
            
            
            if (!(Sytavio.Core.DataManager.Instance.Data.GoldSeeker_Unlock >= m_PieceToCaptureWhileBeingGolden)) return;

            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
    }
}
