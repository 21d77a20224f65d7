/*
 * Each time a piece is placed on the board during play, tries to turn a random tile in the landing
 * tile's column into a hunter. It plays the gambit effect only when a tile is actually changed.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// When a piece lands, a random tile in its column becomes a hunter.
    /// </summary>
    public class GambitSpy : BaseGambit
    {
        private void Start()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
            }
        }

        private void Effect(BasePieceBehaviour piece, TileBehaviour tile)
        {
            SelectTilesToModify(tile);
        }

        public override void Trigger()
        {
            VisualEffect();
        }

        private void SelectTilesToModify(TileBehaviour landingTile)
        {
            TileBehaviour[,] boardGrid = BoardManager.Instance.Board;

            int width = landingTile.GetWidth();

            // The row is drawn with bounds 0 and MAX_HEIGHT and used as the first index of Board,
            // with the landing column as the second, so the draw must stay inside the board's
            // first dimension.
            int MAX_HEIGHT = 5;
            int MAX_TRIES = 100;
            int count = 0;

            // Rows are drawn independently, so the same row may be tried again. After 100 misses
            // nothing changes and no effect plays.
            while (count < MAX_TRIES)
            {
                int height = ChessDataManager.Instance.GetRandomOccurrence("SPY", 0, MAX_HEIGHT);

                var tile = boardGrid[height, width];

                if (tile.HasFell)
                {
                    ++count;
                    continue;
                }

                if (tile.TileVisual.IsModifying)
                {
                    ++count;
                    continue;
                }

                // A modified tile that is not a hunter can still be turned into one; only existing
                // hunters are skipped.
                if (tile.IsModified() && tile.IsHunter)
                {
                    ++count;
                    continue;
                }

                tile.TurnToHunter();
                Trigger();
                return;
            }
        }
    }
}
