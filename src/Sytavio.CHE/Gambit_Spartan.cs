/*
 * Pays 7 coins when the board placement phase ends with no piece having been touched. Six
 * SelectionManager events all route to IncreaseCounter overloads that set m_HasMoved. GameManager
 * state changes clear the flag on entering BOARD_PLACEMENT and check it on the move from
 * BOARD_PLACEMENT to INGAME.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Spartan : BaseGambit
    {
        /// <summary>
        /// Cleared only when BOARD_PLACEMENT is entered. Moves during a game also set it, but the
        /// next placement clears it again.
        /// </summary>
        private bool m_HasMoved;

        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceInStock += IncreaseCounter;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceOnBoard += IncreaseCounter;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPieceInStockNotInStock += IncreaseCounter;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPiecesInStock += IncreaseCounter;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += IncreaseCounter;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMoveInBoardPlacement += IncreaseCounter;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }

            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceInStock -= IncreaseCounter;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceOnBoard -= IncreaseCounter;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPieceInStockNotInStock -= IncreaseCounter;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnSwitchPiecesInStock -= IncreaseCounter;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= IncreaseCounter;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMoveInBoardPlacement -= IncreaseCounter;
            }
        }

        /// <summary>
        /// The three overloads exist only to match the different event signatures; each just marks
        /// that something moved.
        /// </summary>
        private void IncreaseCounter(BasePieceBehaviour arg1, TileBehaviour arg2)
        {
            m_HasMoved = true;
            Debug.Log("Has moved");
        }

        private void IncreaseCounter(BasePieceBehaviour arg1, BasePieceBehaviour arg2)
        {
            m_HasMoved = true;
            Debug.Log("Has moved");
        }

        private void IncreaseCounter(BasePieceBehaviour piece)
        {
            m_HasMoved = true;
            Debug.Log("Has moved");
        }

        private void Behave(State state)
        {
            // Transitions back out of PAUSE or RUN_INFO are ignored, so resuming from a pause
            // during placement neither resets the flag nor pays out.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                // For example, if the player swaps two stocked pieces once during placement,
                // OnSwitchPiecesInStock sets the flag and starting the game pays nothing.
                if (!m_HasMoved)
                {
                    Trigger();
                }
            }
            else if (state == State.BOARD_PLACEMENT)
            {
                // Entering placement from any other state starts a clean check.
                m_HasMoved = false;
            }
        }

        public override void Trigger()
        {
            // The coins and the money animation use the same amount, 7.
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(7);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, 7);
            VisualEffect();
        }
    }
}
