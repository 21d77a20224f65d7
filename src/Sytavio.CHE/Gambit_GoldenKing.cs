/*
 * Watches every player move and pawn promotion move. When a king moves, or any piece moves while
 * anarchist mode is on, onto a plain unmodified tile, it rolls a chance. On success it turns that
 * tile gold after a short delay, keeping the tile and the moving piece in fields for the later
 * Trigger.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_GoldenKing : BaseGambit
    {
        /// <summary>
        /// Numerator and denominator of the chance passed to ComputeChance; with these defaults the
        /// odds are 1 in 3.
        /// </summary>
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 3;
        BasePieceBehaviour m_Piece;
        TileBehaviour m_Tile;

        void Start()
        {
            SelectionManager.Instance.OnMove += Behave;
            SelectionManager.Instance.OnPawnPromotionAsMoved += Behave;
        }

        void OnDestroy()
        {
            if (SelectionManager.Instance != null)
            {
                SelectionManager.Instance.OnPawnPromotionAsMoved -= Behave;
                SelectionManager.Instance.OnMove -= Behave;
            }
        }

        void Behave(BasePieceBehaviour piece, TileBehaviour tile)
        {
            // Set on every call, before any check, so each later move overwrites it even when
            // nothing triggers.
            m_Piece = piece;
            if (m_Piece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
            {
                // Tiles that are already modified, still animating, or whose mapped color isn't
                // the enum's zero value are skipped with no roll and no Nope.
                if (tile.IsModified() || tile.TileVisual.IsModifying || (int)TileManager.Instance.GetTileColor(tile.TileColor) != 0)
                {
                    return;
                }

                if (ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "GOLDEN_KING_CHANCE"))
                {
                    m_Tile = tile;
                    StartCoroutine(CO_Trigger(0.31f));
                }
                else
                {
                    m_Gambit.Nope();
                }
            }
        }

        void Effect()
        {
            VisualEffect();
            Trigger();
        }

        public override void Trigger()
        {
            m_Tile.TurnToGold(false, m_Piece);
        }
    }
}
