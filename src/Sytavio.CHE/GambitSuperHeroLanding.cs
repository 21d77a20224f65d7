/*
 * Each piece placed on the board during play shows the landing effect, and 0.1 seconds later every
 * white piece on a neighbouring tile is protected.
 */
using System.Collections;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// When a piece is placed, white pieces next to it is protected (for one turn)
    /// </summary>
    public class GambitSuperHeroLanding : BaseGambit
    {
        private void Start()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
            }
        }

        private void Effect(BasePieceBehaviour piece, TileBehaviour a)
        {
            piece.VisualEffect.ShowSuperHeroLanding();
            StartCoroutine(CO_Protect(piece));
        }

        private IEnumerator CO_Protect(BasePieceBehaviour piece)
        {
            // Neighbours are read after the wait, so the pieces counted are the ones on those
            // tiles at that moment, not at placement.
            yield return new WaitForSeconds(0.1f);

            foreach (TileBehaviour tileBehaviour in piece.GetNeighbourTiles())
            {
                // Empty tiles fail the Piece test, and black pieces are never protected.
                if (tileBehaviour.Piece && tileBehaviour.Piece.PieceColor == PieceColor.WHITE)
                {
                    tileBehaviour.Piece.Modifier.Protect();
                }
            }
        }

        /// <summary>
        /// Plays only the gambit's visual effect; Effect does not call it.
        /// </summary>
        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
