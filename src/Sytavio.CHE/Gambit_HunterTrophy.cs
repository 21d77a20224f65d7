/*
 * When a hunter tile is used or a piece is trapped, adds a new piece of the same type to the
 * player's stock 0.3 seconds later, provided the stock has room. Both events feed overloads of
 * Behave that read the piece type at once, so the delayed coroutine needs only that value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Gambit_HunterTrophy : BaseGambit
    {
        void Start()
        {
            TileManager.Instance.OnHunterTileUsed += Behave;
            PieceManager.Instance.OnTrap += Behave;
        }

        void OnDestroy()
        {
            if (TileManager.Instance != null)
            {
                TileManager.Instance.OnHunterTileUsed -= Behave;
            }
            if (PieceManager.Instance != null)
            {
                PieceManager.Instance.OnTrap -= Behave;
            }
        }

        void Behave(BasePieceBehaviour piece)
        {
            StartCoroutine(CO_Trigger(piece.GetPieceType(), 0.3f));
        }

        void Behave(BasePieceBehaviour piece, TileBehaviour tile)
        {
            StartCoroutine(CO_Trigger(piece.GetPieceType(), 0.3f));
        }

        IEnumerator CO_Trigger(PieceType getPieceType, float delay)
        {
            yield return new WaitForSeconds(delay);

            // With a full stock the coroutine stops with no effect and no piece.
            if (!StockManager.Instance.RoomAvailable())
            {
                yield break;
            }

            VisualEffect();

            StockManager.Instance.AddPiece(getPieceType, transform.position, false, false, false, false);
            

        }

        /// <summary>
        /// Left empty; the reward runs from this class's own two-argument CO_Trigger.
        /// </summary>
        public override void Trigger()
        {
        }
    }
}
