/*
 * When a bishop is sold, turns one random usable board tile into a benediction tile and plays the
 * gambit effect; if no usable tile turns up within 100 rejected draws, nothing happens.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Candle : BaseGambit
    {
        private void Start()
        {
            SellManager.Instance.OnSellPiece += SellEffect;
        }

        private void OnDestroy()
        {
            if (SellManager.Instance) SellManager.Instance.OnSellPiece -= SellEffect;
        }

        private void SellEffect(BasePieceBehaviour piece)
        {
            if (piece.GetPieceType() != PieceType.BISHOP) return;

            SelectTilesToModify();
        }

        private void SelectTilesToModify()
        {
            var board = BoardManager.Instance.Board;

            // Integer division widens the reachable lines as waves go on: wave 0 gives 5, wave 12
            // gives 12/5+5 = 7, and from wave 15 the cap of 8 applies.
            int maxLength = Mathf.Min(8, (ChessDataManager.Instance.CurrentWave / 5) + 5);

            int width = 5;

            int retryCountMax = 100;
            int currentCount = 0;

            // Only rejected draws count toward the limit; an accepted tile ends the loop at once.
            while (currentCount < retryCountMax)
            {
                int line = ChessDataManager.Instance.GetRandomOccurrence("CANDLE", 0, maxLength);
                int row = ChessDataManager.Instance.GetRandomOccurrence("CANDLE", 0, width);

                var c = board[row, line];

                // Fallen tiles, tiles still animating, tiles already modified into benedictions
                // and inactive tiles are all rejected.
                if (c.HasFell) currentCount++;
                else if (c.TileVisual.IsModifying) currentCount++;
                else if (c.IsModified() && c.IsBenediction) currentCount++;
                else if (!c.transform.gameObject.activeInHierarchy) currentCount++;
                else
                {
                    c.TurnToBenediction(false);
                    Trigger();
                    break;
                }
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
