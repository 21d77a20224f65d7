/*
 * Waits 0.31 seconds after an EnemyManager capture whose second piece is a bishop, then turns the
 * capture tile into a phantom tile, passing the first piece to TurnToPhantom. The piece and tile
 * are kept in fields between Behave and the coroutine, so a second matching capture before the
 * delay ends replaces them and both coroutines act on the newest pair.
 */
using System.Collections;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// When a bishop is captured, enemy piece turn to phantom.
    /// </summary>
    public class GambitRelic : BaseGambit
    {
        private BasePieceBehaviour m_Piece;
        private TileBehaviour m_Tile;

        private void Start()
        {
            EnemyManager.Instance.OnCapture += Behave;
        }

        private void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Behave;
            }
        }

        private void Behave(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturedPiece.GetPieceType() == PieceType.BISHOP)
            {
                m_Piece = capturingPiece;
                m_Tile = tile;

                StartCoroutine(CO_Effect(0.31f));
            }
        }

        private IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);

            // The effect is dropped when no tile was stored or the tile is already mid-change, so
            // two tile changes are never stacked.
            if (m_Tile == null)
            {
                yield break;
            }

            if (m_Tile.TileVisual.IsModifying)
            {
                yield break;
            }

            m_Piece.VisualEffect.RelicEffect();
            VisualEffect();

            Trigger();
        }

        /// <summary>
        /// Relies on Behave having filled both fields; it acts on whatever pair was stored last.
        /// </summary>
        public override void Trigger()
        {
            m_Tile.TurnToPhantom(false, m_Piece);
        }
    }
}
