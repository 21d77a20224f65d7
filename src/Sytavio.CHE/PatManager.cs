/*
 * Tracks stalemate ("pat") situations during a run. When TurnManager raises OnPat, it waits
 * m_ResetPatDelay seconds and then either ends the run or raises OnResetPat so the wave can be
 * replayed. The counter is raised from outside through IncrementCounter, cleared on
 * PIECE_SELECTION and restored from saved data on LOAD_RUN. The snapshot used for replays is
 * written into the Pat_ fields of DataManager's data when play first moves from BOARD_PLACEMENT to
 * INGAME.
 */
using System.Collections;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PatManager : SingletonMonoBehaviour<PatManager>
    {
        [SerializeField] private int m_PatCounter = 0;
        [SerializeField] private int m_PatCountToEndRun = 3;
        [SerializeField] private float m_ResetPatDelay = 2f;
        public int PatCounter { get => m_PatCounter; }

        /// <summary>
        /// Raised after the delay when the counter is still below m_PatCountToEndRun.
        /// </summary>
        public System.Action OnResetPat;

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            TurnManager.Instance.OnPat += ResetPat;
        }

        private void OnDestroy()
        {
            // Instance is checked first because either singleton may already be destroyed when
            // this object goes away.
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Behave;
            if (TurnManager.Instance)
                TurnManager.Instance.OnPat -= ResetPat;
        }

        /// <summary>
        /// No legal move left: once the pat is seen, the wave is played again from its snapshot, or the run ends on the last pat.
        /// </summary>
        private void ResetPat()
        {
            StartCoroutine(CO_ResetPat(m_ResetPatDelay));
        }

        private IEnumerator CO_ResetPat(float delay)
        {
            yield return new WaitForSeconds(delay);

            // The counter is read after the delay, not when the pat happens. With the default of
            // 3, Lose is called once the counter has reached 3 or more by then.
            if (m_PatCounter >= m_PatCountToEndRun)
            {
                GameManager.Instance.Lose();
            }
            else
            {
                OnResetPat?.Invoke();
            }
        }

        private void Behave(State state)
        {
            // The snapshot is taken only when INGAME follows BOARD_PLACEMENT, so returning to
            // INGAME from any other state keeps the earlier snapshot.
            if(state == State.INGAME && GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                SaveInitialBoardState();
            }
            
            if (state == State.PIECE_SELECTION)
            {
                m_PatCounter = 0;
            }
            else if(state == State.LOAD_RUN)
            {
                m_PatCounter = DataManager.Instance.Data.PatCount;
            }
        }

        private void SaveInitialBoardState()
        {
            DataManager.Instance.Data.Pat_PiecesInStock = DataManager.Instance.Data.PiecesInStock;
            DataManager.Instance.Data.Pat_PiecesOnBoard = DataManager.Instance.Data.PiecesOnBoard;

            if (BossManager.Instance.Deer)
            {
                // Copies the tile array so that marking cursed tiles with "S" leaves the live
                // TilesOnBoard unchanged.
                DataManager.Instance.Data.Pat_TilesOnBoard = (string[])DataManager.Instance.Data.TilesOnBoard.Clone();
                int cpt = 0;
                var board = BoardManager.Instance.Board;
                int rows = board.GetUpperBound(0);
                int columns = board.GetUpperBound(1);

                // cpt walks the board with x outer and y inner. TilesOnBoard must be stored in
                // that order and hold at least one entry per board cell.
                for (int x = board.GetLowerBound(0); x <= rows; ++x)
                {
                    for (int y = board.GetLowerBound(1); y <= columns; ++y)
                    {
                        if (board[x, y].IsCursed)
                        {
                            DataManager.Instance.Data.Pat_TilesOnBoard[cpt] = "S";
                        }
                        cpt++;
                    }
                }
            }
            else
            {
                // Plain reference assignment without a copy, so both fields point to the same
                // array.
                DataManager.Instance.Data.Pat_TilesOnBoard = DataManager.Instance.Data.TilesOnBoard;
            }


            DataManager.Instance.Data.Pat_CurrentGambits = DataManager.Instance.Data.CurrentGambits;
            DataManager.Instance.Data.Pat_Money = DataManager.Instance.Data.Coins;
            DataManager.Instance.Data.Pat_StrainsExpireGambit = DataManager.Instance.Data.StrainsExpireGambit;
        }

        public void IncrementCounter()
        {
            m_PatCounter = PatCounter + 1;
        }
    }
}
