/*
 * When play starts after board placement, waits 0.8 seconds, then counts white bishops and unlocks
 * the gambit if there are at least five. Nothing is stored, so all five bishops must be on the
 * white side in a single game.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PlagueMask_UnlockGambit : BaseGambitUnlocker
    {
        protected override void SubscribeToEvent()
        {
            GameManager.Instance.onStateChanged += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= CheckIfUnlock;
        }

        private void CheckIfUnlock(State state)
        {
            if (state != State.INGAME) return;
            if (GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                StartCoroutine(CO_CheckIfUnlockedDelayed(0.8f));
            }
        }

        private IEnumerator CO_CheckIfUnlockedDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            int count = 0;
            foreach (BasePieceBehaviour piece in PieceManager.Instance.GetWhitePieces())
            {
                if (piece.GetPieceType() == PieceType.BISHOP)
                    count++;

                // The threshold is tested while counting, so the loop stops at the fifth bishop
                // instead of finishing the scan; only checks that fall short reach the log line.
                if(count >= 5)
                {
                    Unlock();
                    yield break;
                }
            }
            Debug.Log("BISHOPS = " + count);
        }
    }
}
