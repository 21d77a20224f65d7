/*
 * When play begins after board placement and the board holds at least two bishops that are neither
 * black nor in stock, turns one randomly drawn tile into a benediction tile. Tile coordinates come
 * from ChessDataManager's occurrence-based random draws, with one key per axis. The number of
 * draws used is kept in m_CounterToDecrease. If the gambit is destroyed while m_SaveOccurrence is
 * still set, OnDestroy gives that count back to OccurrenceManager for both keys. The flag is
 * cleared when the player's turn starts or board placement begins, after which the draws count as
 * kept.
 */
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GambitPlagueMask : BaseGambit
    {
        #region Variables
        /// <summary>
        /// Number of draw attempts used by the last successful selection, giving the amount to hand
        /// back.
        /// </summary>
        private int m_CounterToDecrease = 0;
        private bool m_SaveOccurrence = false;
        private readonly string m_OccurenceName_X = "PLAGUE_MASK_X";
        private readonly string m_OccurenceName_Y = "PLAGUE_MASK_Y";
        #endregion

        #region Functions
        private void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn += SaveOccurrence;
        }
        private void OnDestroy()
        {
            if (m_SaveOccurrence)
            {
                // Example: if the third attempt found a usable tile, m_CounterToDecrease is 3 and
                // both axis counters are decremented by 3.
                SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndDecrement(m_OccurenceName_X, m_CounterToDecrease);
                SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndDecrement(m_OccurenceName_Y, m_CounterToDecrease);
            }
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
            if (SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn -= SaveOccurrence;
            }
        }
        private void SaveOccurrence()
        {
            m_SaveOccurrence = false;
        }
        private void Behave(State state)
        {
            // Returning from pause or run info also changes state, so those transitions cannot
            // cause a second blessing.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.PAUSE) return;
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.RUN_INFO) return;
            if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
                Trigger();
            if (state == State.BOARD_PLACEMENT)
                m_SaveOccurrence = false;
        }
        public override void Trigger()
        {
            var bishopCount = 0;
            foreach (var piece in UnityEngine.Object.FindObjectsOfType<BasePieceBehaviour>())
            {
                if (piece.PieceColor != PieceColor.BLACK && !piece.InStock && piece.GetPieceType(false) == PieceType.BISHOP) bishopCount++;
            }
            // With zero or one qualifying bishop, the board is left unchanged.
            if (bishopCount <= 1) return;
            SelectTilesToModify();
        }
        private void SelectTilesToModify()
        {
            TileBehaviour[,] board = SingletonMonoBehaviour<BoardManager>.Instance.Board;
            // The column count grows with the wave: waves 0 to 4 give 5 columns, wave 10 gives 7,
            // and from wave 15 it stays capped at 8. The row count is always 5.
            int columnCount = UnityEngine.Mathf.Min(8, SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave / 5 + 5);
            int rowCount = 5;
            var weight = 100;
            // Up to 100 draws are tried; if none yields a usable tile, nothing changes and no
            // occurrence count is recorded.
            for (int i = 0; i < weight; i++)
            {
                int randomX = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence(m_OccurenceName_X, 0, columnCount, -1);
                int randomY = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence(m_OccurenceName_Y, 0, rowCount, -1);
                // The board array is indexed by row first, then column.
                TileBehaviour tile = board[randomY, randomX];
                if (tile.HasFell)
                {
                    continue;
                }
                if (tile.TileVisual.IsModifying)
                {
                    continue;
                }
                // Fallen, animating, already-blessed modified or inactive tiles are skipped, and
                // each skip still counts as a used attempt.
                if (tile.IsModified() && tile.IsBenediction)
                {
                    continue;
                }
                if (!tile.transform.gameObject.activeInHierarchy)
                {
                    continue;
                }
                m_SaveOccurrence = true;
                m_CounterToDecrease = i + 1;
                tile.TurnToBenediction(false, null);
                tile.TileVisual.PlagueMaskEffect();
                VisualEffect();
                break;
            }
        }
        #endregion
    }
}
