/*
 * Runs the deer's board power. After a 0.4 s lead-in it tries to curse one tile five times, 0.2 s
 * apart. Each try clears the DEER_X and DEER_Y occurrence records and then draws random
 * coordinates through ChessDataManager. A draw is rejected while its tile is already cursed or its
 * visual is still changing. After 100 rejected draws the try gives up, and that step curses
 * nothing.
 */
using Sytavio.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class DeerBossPower : MonoBehaviour
    {
        public void UsePower()
        {
            StartCoroutine(CO_RunEffect());
        }

        private IEnumerator CO_RunEffect()
        {
            yield return new WaitForSeconds(0.4f);

            for (int i = 0; i < 5; i++)
            {
                SelectTilesToModify();
                yield return new WaitForSeconds(0.2f);
            }
        }

        private void SelectTilesToModify()
        {      
            SingletonMonoBehaviour<OccurrenceManager>.Instance.RemoveOccurrence("DEER_X");
            SingletonMonoBehaviour<OccurrenceManager>.Instance.RemoveOccurrence("DEER_Y");

            TileBehaviour[,] Board = SingletonMonoBehaviour<BoardManager>.Instance.Board;

            // The column bound grows with the wave through integer division. Waves 0 to 4 give 5,
            // wave 10 gives 7, and wave 15 onward is capped at 8.
            int boardWidth = Mathf.Min(8,(SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave / 5) + 5);
            int boardHeight = 4;

            int trial = 0;

            while (trial < 100)
            {
                int x = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("DEER_X", 0, boardWidth);
                // Rows are drawn with a lower bound of 1 and an upper bound of 4. The board is
                // indexed row first, as Board[y, x].
                int y = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("DEER_Y", 1, boardHeight);

                TileBehaviour target = Board[y, x];

                // Si cette case est déjà cursed, retente
                if (target.IsCursed)
                {
                    ++trial;
                    continue;
                }

                if(target.TileVisual.IsModifying)
                {
                    ++trial;
                    continue;
                }

                // On foudroie
                target.TurnToCursed(true);
                break;
            }
        }
    }
}
