/*
 * Each token purchase adds a random piece, drawn under the COMMERCIAL_GESTURE key, to the stock
 * from this gambit's position and plays the gambit effect. With a full stock nothing happens, not
 * even the effect.
 */
using DG.Tweening;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_CommercialGesture : BaseGambit
    {
        private void Start() { ChessDataManager.Instance.OnTokenBuy += Behave; }

        private void OnDestroy() { if (ChessDataManager.Instance) ChessDataManager.Instance.OnTokenBuy -= Behave; }

        private void Behave(TokenType a) => Trigger();

        public override void Trigger()
        {
            if (!StockManager.Instance.RoomAvailable()) return;

            VisualEffect();

            StockManager.Instance.AddPiece(PieceManager.Instance.GetRandomPiece("COMMERCIAL_GESTURE"), transform.position, false);
        }
    }
}
