/*
 * Counts protected pieces in the DataManager Seraphin_Unlock field and unlocks the gambit when it
 * reaches m_PieceToProtect. A second handler zeroes the count when the state goes from
 * PIECE_SELECTION to BOARD_PLACEMENT. The 30 protections needed by default must therefore happen
 * between two such resets.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Seraphin_GambitUnlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            PieceManager.Instance.OnProtectPiece += CheckIfUnlock;
            GameManager.Instance.onStateChanged += Reset;
        }

        protected override void UnSubscribeToEvent()
        {
            if (PieceManager.Instance)
                PieceManager.Instance.OnProtectPiece -= CheckIfUnlock;
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Reset;
        }

        private void Reset(State state)
        {
            // Only this exact transition clears the counter; entering BOARD_PLACEMENT from any
            // other state keeps it.
            if (state != State.BOARD_PLACEMENT) return;
            if (GameManager.Instance.PreviousState == State.PIECE_SELECTION)
                DataManager.Instance.Data.Seraphin_Unlock = 0;
        }

        [SerializeField]
        private int m_PieceToProtect = 30;

        private void CheckIfUnlock(BasePieceBehaviour piece)
        {
            DataManager.Instance.Data.Seraphin_Unlock++;
            if(DataManager.Instance.Data.Seraphin_Unlock >= m_PieceToProtect)
            {
                Unlock();
            }
        }
    }
}
