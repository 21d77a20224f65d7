/*
 * Picks one random black piece that is on the board when play starts, turns it into a phantom and,
 * if stock has room, adds a piece of its type to stock. It fires only on the change from
 * BOARD_PLACEMENT to INGAME and waits 0.2 seconds through the inherited delayed trigger. The stock
 * piece keeps the golden and phantom flags the target had before this effect.
 */
using Sytavio.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// At the beginning of the game, a random piece on the board is turned into a phantom and a copy of it is added to stock.
    /// </summary>
    public class GambitSoul : BaseGambit
    {
        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            // Changes that return from PAUSE or RUN_INFO are ignored, so resuming does not pick a
            // second piece.
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }

            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }

            bool proc = state == State.INGAME && GameManager.Instance.PreviousState == State.BOARD_PLACEMENT;

            if (proc)
            {
                StartCoroutine(CO_Trigger(0.2f));
            }
        }

        public override void Trigger()
        {
            VisualEffect();
            List<BasePieceBehaviour> enemyPieces = new();

            // Scans every BasePieceBehaviour in the scene and keeps black pieces that are not in
            // stock.
            foreach (var piece in GameObject.FindObjectsOfType<BasePieceBehaviour>())
            {
                if (piece.PieceColor == PieceColor.BLACK && !piece.InStock)
                {
                    enemyPieces.Add(piece);
                }
            }

            // The index comes from the SOUL random stream with bounds 0 and the number of
            // candidates.
            var target = enemyPieces[ChessDataManager.Instance.GetRandomOccurrence("SOUL", 0, enemyPieces.Count)];
            // Read before TurnToPhantom, so the stock piece copies the target's original flags
            // rather than the phantom state it is about to get.
            var gold = target.Modifier.IsGolden;
            var phantom = target.Modifier.IsPhantom;

            target.Modifier.TurnToPhantom();
            target.GetComponent<PieceVisualEffect>().TurnToPhantom();

            // The board piece becomes a phantom whether or not stock has room; only the copy
            // depends on room.
            if (StockManager.Instance.RoomAvailable())
            {
                StockManager.Instance.AddPiece(target.GetPieceType(), transform.position, gold, false, phantom);
            }
        }
    }
}
