/*
 * Counts pieces placed on the board during play in DataManager.Instance.Data.Spy_Unlock and
 * unlocks the gambit once the count reaches m_PiecesToLandOnASingleGame. The count is zeroed
 * whenever the state moves from board placement into play, so only placements since the latest
 * such transition count.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Spy_GambitUnlock : BaseGambitUnlocker
    {
        [SerializeField] private int m_PiecesToLandOnASingleGame = 5;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += CheckIfUnlock;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= CheckIfUnlock;
            }

            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }
        }

        private void Reset(State state)
        {
            // Only the BOARD_PLACEMENT to INGAME transition resets the count; entering INGAME from
            // any other state keeps it.
            if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                DataManager.Instance.Data.Spy_Unlock = 0;
            }
        }

        private void CheckIfUnlock(BasePieceBehaviour piece, TileBehaviour tileBehaviour)
        {
            // Every placement counts, whatever the piece or tile. With the default of 5, the fifth
            // placement unlocks.
            DataManager.Instance.Data.Spy_Unlock++;

            if (DataManager.Instance.Data.Spy_Unlock < m_PiecesToLandOnASingleGame)
            {
                return;
            }

            Unlock();
        }
    }
}
