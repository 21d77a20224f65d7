/*
 * Whenever a king is added to the stock, or any piece while AnarchistEnable is set, turns one
 * random board tile to gold after a 0.3 delay. The column range grows with the current wave and
 * the row range is fixed at 5. Up to 100 random draws are tried, skipping tiles that cannot be
 * used.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Sun : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<StockManager>.Instance.OnEarnPiece += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<StockManager>.Instance)
            {
                SingletonMonoBehaviour<StockManager>.Instance.OnEarnPiece -= Behave;
            }
        }

        private void Behave(PieceType pieceType)
        {
            if (pieceType != PieceType.KING && !SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable) return;
            
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            SelectTilesToModify();
        }

        private void SelectTilesToModify()
        {
            TileBehaviour[,] board = SingletonMonoBehaviour<BoardManager>.Instance.Board;

            int offset = 0;
            // In the shop and the other between-wave states listed here, offset -1 makes the wave
            // count as one higher.
            if(SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.SHOP || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.WHEEL_GAME || 
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.PACHINKO || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.GACHAPON ||
                SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.TILE_PLACEMENT)
            {
                offset = -1;
            }

            // This uses integer division. Wave 7 in game gives 7/5+5 = 6 columns and (7+1)/5+5 = 6
            // in the shop; wave 9 in the shop gives 10/5+5 = 7; from 15 on it caps at 8.
            int rangeX = Mathf.Min(8, (SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave - offset) / 5 + 5);
            int rangeY = 5;

            int safeBreaker = 0;
            while(safeBreaker < 100)
            {
                int x = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("SUN_X", 0, rangeX);
                int y = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("SUN_Y", 0, rangeY);

                // The board is indexed [row, column], so y picks the row and x the column.
                TileBehaviour tile = board[y, x];
                if(tile.HasFell)
                {
                    safeBreaker++;
                    continue;
                }
                if(tile.TileVisual.IsModifying)
                {
                    safeBreaker++;
                    continue;
                }
                // Fallen, animating, modified golden, or inactive tiles are skipped and count
                // toward the 100 tries. If all 100 tries fail, no tile changes and no effect
                // plays.
                if(tile.IsModified() && tile.IsGolden)
                {
                    safeBreaker++;
                    continue;
                }
                if(!tile.transform.gameObject.activeInHierarchy)
                {
                    safeBreaker++;
                    continue;
                }
                
                tile.TurnToGold();
                tile.TileVisual.SunEffect();
                VisualEffect();
                break;
            }
        }
    }
}
