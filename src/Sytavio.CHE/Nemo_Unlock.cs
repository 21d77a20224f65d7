/*
 * Counts games in which every white piece is a pawn when play starts, and unlocks the gambit once
 * that DataManager count reaches m_GameToStartWithOnlyPawns. It listens to GameManager state
 * changes and reacts only to the move from BOARD_PLACEMENT to INGAME. It then waits one second
 * before checking the pieces.
 */
using System.Collections;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Nemo_Unlock : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            GameManager.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(GameManager.Instance)
                GameManager.Instance.onStateChanged -= CheckIfUnlock;
        }

        [SerializeField]
        private int m_GameToStartWithOnlyPawns = 25;

        private void CheckIfUnlock(State state)
        {
            if (state != State.INGAME) return;
            if (GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                StartCoroutine(CO_CheckIfUnlocked(1));
            }
        }

        public IEnumerator CO_CheckIfUnlocked(float delay)
        {
            yield return new WaitForSeconds(delay);
            // One non-pawn white piece ends the check with the counter unchanged, so a game with
            // no white pieces at all still counts.
            foreach (BasePieceBehaviour piece in PieceManager.Instance.GetWhitePieces())
                if (piece.GetPieceType() != PieceType.PAWN)
                    yield break;
            DataManager.Instance.Data.Nemo_Unlock++;
            if (DataManager.Instance.Data.Nemo_Unlock >= m_GameToStartWithOnlyPawns)
            {
                GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
                Destroy(this.gameObject);
            }
        }
    }
}
