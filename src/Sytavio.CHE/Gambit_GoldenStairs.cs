/*
 * Whenever a golden tile is used, rolls a chance and on success gilds one random eligible tile
 * after 0.2 seconds. The tile plays the stairs effect and the gambit plays its own effect. The
 * area the tile is drawn from grows with the wave count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Gambit_GoldenStairs : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 3;

        void Start()
        {
            TileManager.Instance.OnGoldenTileUsed += Behave;
        }

        void OnDestroy()
        {
            if (TileManager.Instance != null)
            {
                TileManager.Instance.OnGoldenTileUsed -= Behave;
            }
        }

        /// <summary>
        /// Both arguments are ignored; only the event matters. A failed roll calls Nope and starts
        /// nothing.
        /// </summary>
        void Behave(BasePieceBehaviour __, TileBehaviour _)
        {
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "GOLDEN_STAIRS_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            StartCoroutine(CO_SelectTilesToModify(0.2f));
        }

        public override void Trigger()
        {
            VisualEffect();
        }

        IEnumerator CO_SelectTilesToModify(float delay)
        {
            yield return new WaitForSeconds(delay);

            TileBehaviour[,] board = BoardManager.Instance.Board;

            //Choose column
            int col_max = Mathf.Min(8, ChessDataManager.Instance.CurrentWave / 5 + 5);
            // col_max above is CurrentWave / 5 + 5 with integer division, capped at 8: wave 0
            // gives 5, wave 12 gives 7, wave 15 and later give 8. col_min, fixed at 5, is used as
            // the row bound, not the column bound.
            int col_min = 5;
            int iter = 0;
            // At most 100 random picks; if every pick is rejected, the coroutine ends with no tile
            // gilded, no Trigger and no Nope.
            int maxIter = 100;

            while (iter < maxIter)
            {
                int col = ChessDataManager.Instance.GetRandomOccurrence("GOLDEN_STAIRS", 0, col_max);
                int line = ChessDataManager.Instance.GetRandomOccurrence("GOLDEN_STAIRS", 0, col_min);

                // The board is indexed row first, then column.
                TileBehaviour tile = board[line, col];

                // Rejects golden modified tiles, tiles still animating and tiles whose GameObject
                // is inactive; each rejection spends one try.
                if (tile.IsModified() && tile.IsGolden)
                {
                    iter++;
                    continue;
                }

                if (tile.TileVisual.IsModifying)
                {
                    iter++;
                    continue;
                }

                if (!tile.transform.gameObject.activeInHierarchy)
                {
                    iter++;
                    continue;
                }

                tile.TurnToGold(false);
                tile.TileVisual.GoldenStairsEffect();

                Trigger();
                yield break;

            }

        }
        
    }
}
