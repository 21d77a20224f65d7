/*
 * After a capture by a knight, or by a promoted piece while Pegasus is active, rolls a chance. On
 * success, after a 0.3 second delayed trigger, it turns the capture tile into a hunter tile tied
 * to the capturing piece.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_CowboyHorse : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 3;

        private BasePieceBehaviour m_Piece = null;
        private TileBehaviour m_Tile = null;

        private void Start()
        {
            SelectionManager.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance) SelectionManager.Instance.OnCapture -= Behave;
        }

        private void Behave(BasePieceBehaviour piece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (piece.GetPieceType() == PieceType.KNIGHT || (piece.Modifier.IsPromoted && GambitManager.Instance.PegasusActivated))
            {
                if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "COWBOY_HORSE_CHANCE"))
                {
                    m_Gambit.Nope();
                    return;
                }

                // Kept in fields because Trigger takes no arguments; another qualifying capture
                // replaces them.
                m_Piece = piece;
                m_Tile = tile;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

        public override void Trigger()
        {
            if (m_Tile == null) return;

            // A tile still animating another change is left alone and reported as a miss.
            if (m_Tile.TileVisual.IsModifying)
            {
                m_Gambit.Nope();
                return;
            }

            VisualEffect();
            m_Piece.VisualEffect.CowboyHorseEffect();
            m_Tile.TurnToHunter(false, m_Piece);
        }
    }
}
