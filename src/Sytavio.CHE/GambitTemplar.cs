/*
 * When a rook is earned into stock, picks a random tile in a board band that widens with the wave
 * and turns it into a shield tile. Start hooks Behave to StockManager's earn event and OnDestroy
 * unhooks it. Behave ignores every other piece type and starts the base CO_Trigger coroutine with
 * 0.3 seconds. The Trigger override runs the tile search.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitTemplar : BaseGambit
    {
        #region UNITY API
        
        private void Start()
        {
            StockManager.Instance.OnEarnPiece += Behave;
        }

        private void OnDestroy()
        {
            if (StockManager.Instance)
                StockManager.Instance.OnEarnPiece -= Behave;
        }
        #endregion

        private void Behave(PieceType pieceType)
        {
            if (pieceType != PieceType.ROOK) return;
            StartCoroutine(CO_Trigger(0.3f));
        }
        public override void Trigger()
        {
            SelectTilesToModify();
        }

        private void SelectTilesToModify()
        {
            TileBehaviour[,] board = BoardManager.Instance.Board;
            // In the shop, wheel, pachinko, gachapon and tile placement states, the offset of -1
            // makes the formula count one wave ahead.
            var waveOffset = 0;
            var currentState = GameManager.Instance.CurrentState;
            if (currentState == State.SHOP || currentState == State.WHEEL_GAME || currentState == State.PACHINKO || currentState == State.GACHAPON || currentState == State.TILE_PLACEMENT)
                waveOffset = -1;
            // Integer division adds one column every five waves, capped at 8. For example, wave 12
            // during SHOP gives (12 + 1) / 5 + 5 = 7, and wave 40 in play gives 13, which is
            // capped to 8.
            var maxXToSelect = Mathf.Min(8, ((ChessDataManager.Instance.CurrentWave - waveOffset) / 5) + 5);
            var maxYToSelect = 5;
            var maxRetry = 100;
            var retryCount = 0;

            // At most 100 random draws. If every draw lands on an unusable tile, the method ends
            // with no tile changed and no effect shown.
            while (retryCount < maxRetry)
            {
                var randomX = ChessDataManager.Instance.GetRandomOccurrence("TEMPLAR_X", 0, maxXToSelect);
                var randomY = ChessDataManager.Instance.GetRandomOccurrence("TEMPLAR_Y", 0, maxYToSelect);
                // The board is indexed row first, so Y picks the row and X the column.
                var tile = board[randomY, randomX];

                // A draw is rejected if the tile has fallen, is mid-change, is already modified
                // into protection, or is inactive in the hierarchy.
                if (tile.HasFell || tile.TileVisual.IsModifying || tile.TileVisual.IsModifying || (tile.IsModified() && tile.IsProtection) || !tile.transform.gameObject.activeInHierarchy)
                {
                    retryCount++;
                    continue;
                }
                
                tile.TurnToShield();
                tile.TileVisual.TemplarEffect();
                VisualEffect();
                return;
            }
        }
    }
}
