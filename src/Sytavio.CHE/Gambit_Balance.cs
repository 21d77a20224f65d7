/*
 * Adds a king to the stock when a queen or rook is sold, or a bishop is sold while GambitManager's
 * PopeEnable is set.
 */
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Balance : BaseGambit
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
            bool holySell = piece.GetPieceType() == PieceType.BISHOP && GambitManager.Instance.PopeEnable;
            if (piece.GetPieceType() != PieceType.QUEEN && piece.GetPieceType() != PieceType.ROOK && !holySell )
                return;
            
            // With no free room, a piece sold from the stock still gets its king after a 0.1s
            // wait. Effect then adds it without checking room again. A piece sold from elsewhere
            // gets nothing.
            if (!StockManager.Instance.RoomAvailable())
            {
                if (piece.InStock)
                    StartCoroutine(CO_Effect(0.1f));
                return;
            }

            Effect();
        }

        private IEnumerator CO_Effect(float f)
        {
            yield return new WaitForSeconds(f);
            Effect();
        }
        
        private void Effect()
        {
            var piece = PieceType.KING;
            StockManager.Instance.AddPiece(piece, transform.position);
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
