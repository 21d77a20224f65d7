/*
 * While present, sets GambitManager.SupplyBox and plays the gambit's visual effect when a piece is
 * placed during play on a modified tile. It adds no piece itself.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// When a piece lands on a treasure, spawn a pawn in stock.
    /// </summary>
    public class GambitSupplyBox : BaseGambit
    {
        private void Start()
        {
            GambitManager.Instance.SupplyBox = true;
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += CheckIfTrigger;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.SupplyBox = false;
            }
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= CheckIfTrigger;
            }
        }

        private void CheckIfTrigger(BasePieceBehaviour a, TileBehaviour tile)
        {
            // Any modified tile passes this test; the kind of modification is not checked.
            if (!tile.IsModified())
            {
                return;
            }

            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
