/*
 * While present, sets SkydiverActivated and promotes each pawn placed on the board during play at
 * once. It switches GameManager into promotion, then gives the piece and tile to PromotionManager.
 * When MinirookActivated is set and GetPieceType(true) reports a pawn, it fires OnMiniRookDeny and
 * stops.
 */
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;

namespace Sytavio.CHE
{
    /// <summary>
    /// If the selected piece is a pawn, it will promote instantly
    /// </summary>
    public class GambitSkydiver : BaseGambit
    {
        private void Start()
        {
            GambitManager.Instance.SkydiverActivated = true;
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
            }
            if (GambitManager.Instance)
            {
                GambitManager.Instance.SkydiverActivated = false;
            }
        }

        private void Effect(BasePieceBehaviour piece, TileBehaviour tile)
        {
            // The MiniRook check runs first with GetPieceType(true) and takes priority over
            // promotion; the pawn test below uses GetPieceType() with no argument.
            bool miniRook = piece.GetPieceType(true) == PieceType.PAWN && GambitManager.Instance.MinirookActivated;

            if (miniRook)
            {
                GambitManager.Instance.OnMiniRookDeny?.Invoke();
                return;
            }

            if (piece.GetPieceType() != PieceType.PAWN)
            {
                return;
            }

            // Calls GameManager.Promotion first, then initializes PromotionManager with this piece
            // and tile.
            GameManager.Instance.Promotion();
            PromotionManager.Instance.Initialize(piece, tile);
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
