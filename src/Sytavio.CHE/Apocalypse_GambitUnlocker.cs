/*
 * Counts EnemyManager capture events whose second piece argument is a knight, keeping the total on
 * DataManager's data, and unlocks a gambit at m_KnightToCapture. The total is cleared only when
 * play starts directly from board placement, so it measures knights within one game.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Apocalypse_GambitUnlocker : BaseGambitUnlocker
    {
        /// <summary>
        /// Not serialized, so the threshold of 4 is set here in code rather than in the Inspector.
        /// </summary>
        private int m_KnightToCapture = 4;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += ApocalypseUnlock;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
        }

        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<EnemyManager>.Instance)
            {
                SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= ApocalypseUnlock;
            }

            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }
        }

        private void Reset(State state)
        {
            // Requiring PreviousState BOARD_PLACEMENT keeps the count when INGAME is entered from
            // any other state, so only a fresh start of play clears it.
            if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                DataManager.Instance.Data.Apocalypse_Unlock = 0;
            }
        }

        private void ApocalypseUnlock(BasePieceBehaviour basePieceBehaviour, BasePieceBehaviour pieceBehaviour, TileBehaviour arg3)
        {
            if (pieceBehaviour.GetPieceType() == PieceType.KNIGHT)
            {
                DataManager.Instance.Data.Apocalypse_Unlock += 1;
            }

            // With the threshold 4, the fourth knight counted since the last reset unlocks the
            // gambit.
            if (DataManager.Instance.Data.Apocalypse_Unlock >= m_KnightToCapture)
            {
                SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
                Destroy(gameObject);
                return;
            }
        }
    }
}
