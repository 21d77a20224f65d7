/*
 * Selling a bishop while the stock has room plays the effect and adds a random piece chosen by
 * PieceManager under the BARTER key.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Barter : BaseGambit
    {
        private void Start()
        {
            SellManager.Instance.OnSellPiece += SellEffect;
        }

        private void OnDestroy()
        {
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellPiece -= SellEffect;
            }
        }

        private void SellEffect(BasePieceBehaviour piece)
        {
            if (piece.GetPieceType() != PieceType.BISHOP)
                return;
            
            if (!StockManager.Instance.RoomAvailable())
                return;


            // The effect plays before the piece is added.
            Trigger();
            var pieceType = PieceManager.Instance.GetRandomPiece("BARTER");
            StockManager.Instance.AddPiece(pieceType, transform.position);
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
