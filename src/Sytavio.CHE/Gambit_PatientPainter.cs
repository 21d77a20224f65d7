/*
 * After each wait, repaints one random board tile as benediction, gold, hunter, shield or phantom.
 * SelectTilesToModify draws a position and a kind with keyed random draws. It skips tiles that
 * have fallen, are mid-change, are inactive in the hierarchy, or already have the drawn kind, and
 * redraws up to 100 times. The first successful change plays the effect and stops the loop. If all
 * 100 attempts fail, nothing changes and no effect plays.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_PatientPainter : BaseGambit
    {
        #region INITIALIZE
        private void Start()
        {
            WaitManager.Instance.OnWait += Behave;
        }

        private void OnDestroy()
        {
            if (WaitManager.Instance)
            {
                WaitManager.Instance.OnWait -= Behave;
            }
        }

        #endregion

        #region BEHAVIOUR
        private void Behave()
        {
            SelectTilesToModify();
        }

        /*
         * Randomly select a tile to modify
         */
        private void SelectTilesToModify()
        {
            TileBehaviour[,] board = BoardManager.Instance.Board;

            // The range widens with the wave using integer division: waves 0 to 4 give 5, wave 7
            // gives 7/5 + 5 = 6, and wave 20 gives 9, capped to 8.
            int endRow = Mathf.Min(8, (ChessDataManager.Instance.CurrentWave / 5) + 5);
            int startRow = 5 ;
            int maxIteration = 100;
            int currentIteration = 0;

            while(currentIteration < maxIteration)
            {
                //Get random position
                int row = ChessDataManager.Instance.GetRandomOccurrence("PATIENT_PAINTER_POSITION",0,endRow);
                // This draw is bounded by startRow, which is fixed at 5, and it indexes the
                // board's first dimension, so only the first draw's range grows with the wave.
                int col = ChessDataManager.Instance.GetRandomOccurrence("PATIENT_PAINTER_POSITION",0,startRow);

                TileBehaviour tile = board[col, row];
                if(tile.HasFell)
                {
                    currentIteration++;
                    continue;
                }
                if(tile.TileVisual.IsModifying)
                {
                    currentIteration++;
                    continue;
                }
                // Tiles whose object is inactive in the hierarchy are skipped like fallen ones.
                if(!tile.transform.gameObject.activeInHierarchy)
                {
                    currentIteration++;
                    continue;
                }

                // The draw picks among the switch's cases 0 to 4, one per tile kind.
                int type = ChessDataManager.Instance.GetRandomOccurrence("PATIENT_PAINTER_TILE_TYPE",0 , 5);
                switch(type)
                {
                    case 0 :
                        if (tile.IsBenediction)
                        {
                            currentIteration++;
                            // Inside a switch within a while, continue applies to the loop, so it
                            // skips the break below and counts as one used attempt.
                            continue;
                        }
                        tile.TurnToBenediction();
                        break;
                    case 1 :
                        if(tile.IsGolden)
                        {
                            currentIteration++;
                            continue;
                        }
                        tile.TurnToGold();
                        break;
                    case 2 :
                        if(tile.IsHunter)
                        {
                            currentIteration++;
                            continue;
                        }
                        tile.TurnToHunter();
                        break;
                    case 3 :
                        if(tile.IsProtection)
                        {
                            currentIteration++;
                            continue;
                        }
                        tile.TurnToShield();
                        break;
                    case 4 :
                        if(tile.IsPhantom)
                        {
                            currentIteration++;
                            continue;
                        }
                        tile.TurnToPhantom();
                        break;
                }
                // Reached only after a tile was changed; the break then ends the retry loop.
                Trigger();
                break;



            }

            

        }

        public override void Trigger()
        {
            VisualEffect();

        }


        #endregion
    }
}
