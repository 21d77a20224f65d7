/*
 * When a piece is placed in play on a tile that TileManager does not classify as white, picks a
 * random non-white tile in a wave-dependent band and turns it into a benediction tile.
 * SelectTilesToModify makes up to 100 random draws. It calls Trigger for the visual effect only
 * after a tile is changed.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitWarlock : BaseGambit
    {
        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
        }
        #endregion

        private void Effect(BasePieceBehaviour piece, TileBehaviour tile)
        {
            if (TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE) return;
            SelectTilesToModify();
        }

        public override void Trigger()
        {
            VisualEffect();
        }

        private void SelectTilesToModify()
        {
            TileBehaviour[,] board = BoardManager.Instance.Board;
            // No game-state offset is applied here. For example, wave 7 gives 7 / 5 + 5 = 6
            // columns, and from wave 15 on the band stays at 8.
            var maxXToSelect = Mathf.Min(8, ChessDataManager.Instance.CurrentWave / 5 + 5);
            var maxYToSelect = 5;
            var maxRetry = 100;
            var retryCount = 0;

            while (retryCount < maxRetry)
            {
                var randomX = ChessDataManager.Instance.GetRandomOccurrence("WARLOCK", 0, maxXToSelect);
                var randomY = ChessDataManager.Instance.GetRandomOccurrence("WARLOCK", 0, maxYToSelect);
                // Row first, then column.
                var tile = board[randomY, randomX];

                // && binds tighter than ||, so a modified tile is rejected only when it is already
                // a benediction. Tiles with other modifications can be turned into benediction.
                if (tile.HasFell || tile.TileVisual.IsModifying || tile.IsModified() && tile.IsBenediction || TileManager.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE || !tile.transform.gameObject.activeInHierarchy)
                {
                    retryCount++;
                    continue;
                }
                
                tile.TurnToBenediction();
                Trigger();
                return;
            }
        }
    }
}
