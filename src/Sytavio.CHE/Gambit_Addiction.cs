/*
 * Sets GambitManager's TokenGambit flag while alive and plays its effect when the game state
 * changes to SHOP. A state change is ignored when the previous state was PAUSE, RUN_INFO,
 * TILE_PLACEMENT, WHEEL_GAME or GACHAPON.
 */
using Sytavio.Core;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class Gambit_Addiction : BaseGambit
    {
        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            GambitManager.Instance.TokenGambit = true;
        }

        private void Behave(State state)
        {
            // Entering SHOP from any of these states is not treated as a new shop visit, so it
            // does not fire.
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }
            
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }
            
            if (GameManager.Instance.PreviousState == State.TILE_PLACEMENT)
            {
                return;
            }
            
            if (GameManager.Instance.PreviousState == State.WHEEL_GAME)
            {
                return;
            }
            
            if (GameManager.Instance.PreviousState == State.GACHAPON)
            {
                return;
            }
            
            // Only SHOP triggers. Every other target state falls through and does nothing.
            switch (state)
            {
                case State.SHOP:
                    Trigger();
                    return;
            }
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }

            if (GambitManager.Instance)
            {
                // Clears the flag only if the manager still exists.
                GambitManager.Instance.TokenGambit = false;
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
