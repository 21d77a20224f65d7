/*
 * Counts captures made by knights and unlocks this unlocker's gambit once the running total
 * reaches the serialized threshold. The handler listens to SelectionManager's capture event, adds
 * one to a counter held on DataManager's data, then asks GambitUnlockManager to unlock and
 * destroys this GameObject.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class CowboyHorse_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PieceToCaptureWithAKnight = 10;

        protected override void SubscribeToEvent()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour __, TileBehaviour ___)
        {
            if(piece.GetPieceType() != PieceType.KNIGHT) return;

            DataManager.Instance.Data.CowboyHorseUnlock++;
            
            // With the default of 10, the tenth knight capture passes this check, and only then do
            // the two lines below run.
            if(!(DataManager.Instance.Data.CowboyHorseUnlock >= m_PieceToCaptureWithAKnight)) return;
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
        }
    }
}
