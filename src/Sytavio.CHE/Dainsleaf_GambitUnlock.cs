/*
 * Counts king purchases, or every purchase while GambitManager's Anarchist flag is set, and
 * unlocks the gambit when the count reaches the serialized target. Unlike the other counters, this
 * one returns to zero whenever the game moves from piece selection to board placement. The
 * purchases that reach the target must therefore all fall within one selection phase.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Dainsleaf_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_KingToBuy = 10;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece += CheckIfUnlock;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
        }


        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<PieceManager>.Instance)
                SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece -= CheckIfUnlock;

            if (SingletonMonoBehaviour<GameManager>.Instance)
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
        }

        /// <summary>
        /// Called on every GameManager state change, but only the PIECE_SELECTION to
        /// BOARD_PLACEMENT transition clears the counter.
        /// </summary>
        private void Reset(State state)
        {
            if (state == State.BOARD_PLACEMENT && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PIECE_SELECTION)
            {
                DataManager.Instance.Data.DainsleafUnlock = 0;
            }
        }

        private void CheckIfUnlock(PieceType piece)
        {
            // While AnarchistEnable is true, every purchase counts whatever its piece type.
            if (piece.Equals(PieceType.KING) || SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable) 
            {
                DataManager.Instance.Data.DainsleafUnlock++;
                if (DataManager.Instance.Data.DainsleafUnlock >= m_KingToBuy)
                {
                    SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                    Destroy(gameObject);
                }
            }
        }
    }
}
