/*
 * Unlocks the gambit when phantom pieces vanish from the stock a set number of times within one
 * game. The counter is a plain field, not DataManager data. The Reset handler clears it whenever
 * play starts from LOAD_RUN or BOARD_PLACEMENT.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Ouija_UnlockGambit : BaseGambitUnlocker
    {
        [SerializeField]
        private int m_Counter;

        [SerializeField]
        private int m_PieceToVanishInStock = 7;

        protected override void SubscribeToEvent()
        {
            PieceManager.Instance.OnPhantomPieceDisappear += CheckIfUnlock;
            GameManager.Instance.onStateChanged += Reset;
        }

        protected override void UnSubscribeToEvent()
        {
            if (PieceManager.Instance)
                PieceManager.Instance.OnPhantomPieceDisappear -= CheckIfUnlock;
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Reset;
        }

        private void Reset(State state)
        {
            if (state != State.INGAME) return;
            if (GameManager.Instance.PreviousState == State.LOAD_RUN || GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
                m_Counter = 0;
        }

        private void CheckIfUnlock(BasePieceBehaviour piece)
        {
            if (piece.InStock)
            {
                m_Counter++;

                // The test is equality, not a threshold, so the unlock fires exactly when the
                // seventh in-stock vanish (by default) arrives; later vanishes in the same game
                // pass over it.
                if (m_Counter == m_PieceToVanishInStock)
                {
                    Unlock();
                    return;
                }
            }
        }
    }
}
