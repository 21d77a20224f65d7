/*
 * When a queen is placed on the board during play, or a bishop while PopeEnable is set, shows the
 * princess effect on that piece. After 0.1 s, it gives a benediction to every white piece on the
 * neighbouring tiles.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitPrincess : BaseGambit
    {
        #region Functions
        private void Start()
        {
            Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += Effect;
        }
        private void OnDestroy()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= Effect;
        }
        private void Effect(BasePieceBehaviour piece, TileBehaviour a)
        {
            var popeMode = piece.GetPieceType(false) == PieceType.BISHOP && Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable;
            // Example: placing a rook returns here, and placing a bishop returns only when pope
            // mode is off.
            if (piece.GetPieceType(false) != PieceType.QUEEN && !popeMode) return;
            piece.VisualEffect.ShowPrincessEffect();
            StartCoroutine(CO_Bless(piece));
        }
        private IEnumerator CO_Bless(BasePieceBehaviour piece)
        {
            yield return new WaitForSeconds(0.1f);
            // Neighbours are read after the delay, so they reflect the board at that moment; empty
            // tiles and black pieces are skipped.
            foreach (TileBehaviour tile in piece.GetNeighbourTiles())
            {
                if (tile.Piece && tile.Piece.PieceColor == PieceColor.WHITE)
                {
                    tile.Piece.Modifier.Benediction();
                }
            }
        }
        /// <summary>
        /// Trigger only plays the gambit's own visual effect.
        /// </summary>
        public override void Trigger()
        {
            VisualEffect();
        }
        #endregion
    }
}
