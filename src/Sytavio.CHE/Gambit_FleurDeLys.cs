/*
 * When a game starts, meaning the state becomes INGAME right after BOARD_PLACEMENT, turns to gold
 * every black piece standing on a tile next to a black king. With GambitManager.AnarchistEnable
 * set, every black piece counts as a king, so any black piece next to another black piece is
 * gilded.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_FleurDeLys : BaseGambit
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
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return; // So it doesn't go back to initial state after resume
            }
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return; // So it doesn't go back to initial state after resume
            }
            if (state == State.INGAME && GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                Trigger();
            }
        }

        public override void Trigger()
        {
            // activated makes the gambit's own effect play once however many pieces were gilded,
            // and not at all when none were.
            bool activated = false;
            // Scans every BasePieceBehaviour in the scene; a piece next to several qualifying
            // pieces has TurnToGold called once for each of them.
            foreach (BasePieceBehaviour item in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (item.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
                {
                    if (item.PieceColor == PieceColor.BLACK)
                    {
                        foreach (TileBehaviour tile in item.GetNeighbourTiles())
                        {
                            if (tile.Piece != null)
                            {
                                if (tile.Piece.PieceColor == PieceColor.BLACK)
                                {
                                    tile.Piece.Modifier.TurnToGold();
                                    tile.Piece.GetComponent<PieceVisualEffect>().TurnToGold();
                                    activated = true;
                                }
                            }
                        }
                    }
                }
            }
            if (activated)
            {
                VisualEffect();
            }
        }
    }
}
