/*
 * On each WaitManager.OnWait, picks a random white pawn on the board and opens a promotion for it
 * through GameManager and PromotionManager. If no pawn qualifies it does nothing, except that it
 * raises GambitManager.OnMiniRookDeny when the mini-rook check below matched.
 */
using Sytavio.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_SleepyPromotion : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += Behave;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<WaitManager>.Instance)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= Behave;
            }
        }

        private void Behave()
        {
            bool miniRookFound = false;
            List<BasePieceBehaviour> whitePieces = new List<BasePieceBehaviour>();
            BasePieceBehaviour piece = null;

            foreach(BasePieceBehaviour p in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (p.PieceColor == PieceColor.BLACK) continue;
                // Any non-black piece whose GetPieceType(true) is PAWN sets miniRookFound while
                // MinirookActivated holds, even a stocked one. The flag matters only when no pawn
                // qualifies below.
                if(p.GetPieceType(true) == PieceType.PAWN && SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
                {
                    miniRookFound = true;
                }
                if (p.GetPieceType(false) != PieceType.PAWN) continue;
                if (p.InStock) continue;

                whitePieces.Add(p);
            }

            if(whitePieces.Count == 0)
            {
                if (miniRookFound)
                {
                    SingletonMonoBehaviour<GambitManager>.Instance.OnMiniRookDeny?.Invoke();
                }
                return;
            }

            // Called only once a target is known, so an empty board does not delay the enemy turn.
            SingletonMonoBehaviour<WaitManager>.Instance.WaitBeforeEnemyTurn();

            piece = whitePieces[SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("SLEEPY_PROMOTION", 0, whitePieces.Count)];

            piece.HighlightEffect();
            SingletonMonoBehaviour<GameManager>.Instance.Promotion();
            SingletonMonoBehaviour<PromotionManager>.Instance.Initialize(piece, piece.CurrentTile);
            // The effect is handed to CO_Trigger with a 0.1 delay, after the promotion is set up.
            StartCoroutine(CO_Trigger(0.1f));
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
