/*
 * On the switch from BOARD_PLACEMENT to INGAME, pays one coin for each white piece left in the
 * stock. Transitions that leave PAUSE or RUN_INFO are ignored.
 */
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Sleepy : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        private void Behave(State state)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;

            // Only this exact pair of states counts, so the payout happens once per placement
            // phase.
            if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                Trigger();
            }
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
        }

        public override void Trigger()
        {
            BasePieceBehaviour[] pieces = FindObjectsOfType<BasePieceBehaviour>();

            // Counts the stocked white pieces and spawns one coin animation for each; with three
            // in stock the player gets 3 coins.
            int coefficient = 0;
            foreach (BasePieceBehaviour p in pieces)
            {
                if (p.PieceColor != PieceColor.WHITE) continue;

                if (!p.InStock) continue;

                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(p.transform, 1);
                coefficient++;
            }

            // This runs even with an empty stock, giving the effect and IncreaseCoin(0).
            VisualEffect();
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(coefficient);
        }
    }
}
