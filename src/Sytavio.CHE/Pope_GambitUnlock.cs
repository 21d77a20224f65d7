/*
 * On each enemy turn, adds one to the DataManager Pope_Unlock counter if the white side holds both
 * a bishop and a queen, and calls Unlock once the counter reaches m_TurnToReach, 100 by default.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Pope_GambitUnlock : BaseGambitUnlocker
	{
        [SerializeField]
        private int m_TurnToReach = 100;
        protected override void SubscribeToEvent()
        {
            TurnManager.Instance.OnEnemyTurn += IncreasePopeUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(TurnManager.Instance)
                TurnManager.Instance.OnEnemyTurn -= IncreasePopeUnlock;
        }

        private void IncreasePopeUnlock()
        {
            bool bishopExists = false;
            bool queenExists = false;
            foreach (BasePieceBehaviour piece in PieceManager.Instance.GetWhitePieces())
            {
                // Three statements share these lines: two flag assignments and the combined test.
                // The test runs for every piece, so the first piece that completes the pair
                // increments the counter once and returns.
                if (piece.GetPieceType() == PieceType.BISHOP)
                    bishopExists = true; if (piece.GetPieceType() == PieceType.QUEEN)
                    queenExists = true; if (queenExists && bishopExists)
                {
                    DataManager.Instance.Data.Pope_Unlock++;
                    if (DataManager.Instance.Data.Pope_Unlock >= m_TurnToReach)
                    {
                        Unlock();
                    }
                    return;
                }
            }
        }
    }
}
