using Sytavio.Core;
using UnityEngine;
using blu = Sytavio.Core;

namespace Sytavio.CHE
{
    public class Dainsleaf_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_KingToBuy = 10;

        protected override void SubscribeToEvent()
        {
            blu.SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece += CheckIfUnlock;
            blu.SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
        }


        protected override void UnSubscribeToEvent()
        {
            if (blu.SingletonMonoBehaviour<PieceManager>.Instance)
                blu.SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece -= CheckIfUnlock;

            if (blu.SingletonMonoBehaviour<GameManager>.Instance)
                blu.SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
        }

        private void Reset(blu.State state)
        {
            if (state == blu.State.BOARD_PLACEMENT && blu.SingletonMonoBehaviour<GameManager>.Instance.PreviousState == blu.State.PIECE_SELECTION)
            {
                DataManager.Instance.Data.DainsleafUnlock = 0;
            }
        }

        private void CheckIfUnlock(PieceType piece)
        {
            if (piece.Equals(PieceType.KING) || blu.SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable) 
            {
                DataManager.Instance.Data.DainsleafUnlock++;
                if (DataManager.Instance.Data.DainsleafUnlock >= m_KingToBuy)
                {
                    blu.SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                    Destroy(gameObject);
                }
            }
        }
    }
}
