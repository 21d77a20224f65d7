/*
 * Keeps GambitManager.StockGambit true for as long as this gambit exists, and clears it in
 * OnDestroy. Its only other reaction is a visual effect on the switch from WIN to SHOP, skipping
 * transitions that leave PAUSE or RUN_INFO.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Stock : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            // Set once at Start; Trigger itself changes no game state and only plays a visual.
            SingletonMonoBehaviour<GambitManager>.Instance.StockGambit = true;
        }

        private void Behave(State state)
        {
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.SHOP && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.WIN)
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
            if (SingletonMonoBehaviour<GambitManager>.Instance)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.StockGambit = false;
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
