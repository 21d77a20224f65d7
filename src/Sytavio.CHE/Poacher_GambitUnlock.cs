/*
 * Whenever an enemy capture takes a pawn, scans every tile of the board and unlocks the gambit if
 * at least five tiles are flagged IsHunter; nothing is stored between captures.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class Poacher_GambitUnlock : BaseGambitUnlocker
	{
        protected override void SubscribeToEvent()
        {
            EnemyManager.Instance.OnCapture += CheckIfUnlock;
        }

        protected override void UnSubscribeToEvent()
        {
            if(EnemyManager.Instance)
                EnemyManager.Instance.OnCapture -= CheckIfUnlock;
        }

        private void CheckIfUnlock(BasePieceBehaviour capturer, BasePieceBehaviour piece, TileBehaviour __)
        {
            if (piece.GetPieceType() != PieceType.PAWN) return;
            int count = 0;
            TileBehaviour[,] board = BoardManager.Instance.Board;
            int i0 = board.GetUpperBound(0);
            int i1 = board.GetUpperBound(1);
            // The bounds come from GetLowerBound and GetUpperBound on each dimension, so the loops
            // cover the whole 2D array whatever its size. They stop as soon as the fifth hunter
            // tile is counted.
            for (int i = board.GetLowerBound(0); i <= i0; i++)
            {
                for (int j = board.GetLowerBound(1); j <= i1; j++)
                {
                    if (board[i, j].IsHunter) 
                        count++;
                    if (count >= 5)
                    {
                        Unlock();
                        return;
                    }
                }
            }
        }
    }
}
