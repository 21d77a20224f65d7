using Sytavio.Core;
using UnityEngine;
using blu = Sytavio.Core;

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

            blu.DataManager.Instance.Data.CowboyHorseUnlock++;
            
            if(!(blu.DataManager.Instance.Data.CowboyHorseUnlock >= m_PieceToCaptureWithAKnight)) return;
                blu.SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
        }
    }
}
