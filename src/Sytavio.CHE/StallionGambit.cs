using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class StallionGambit : BaseGambit
    {
        
        #region PRIVATE_FIELDS
        
        private BasePieceBehaviour m_Piece;
        
        #endregion

        #region PRIVATE_METHODS

        private void Start()
        {
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Capture;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Capture;
            }
        }
        
        /// <summary>
        /// Fires for a knight capture, or for a promoted piece's capture when Pegasus is active.
        /// The capture must land on a tile whose colour resolves to black.
        /// </summary>
        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturingPiece.GetPieceType() == PieceType.KNIGHT || 
                (capturingPiece.Modifier.IsPromoted && SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated))
            {
                if (SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) == TileColor.BLACK)
                {
                    // The piece is kept for the delayed Trigger. A second qualifying capture
                    // within the 0.3 s delay overwrites it before the first trigger runs.
                    m_Piece = capturingPiece;
                    StartCoroutine(CO_Trigger(0.3f));
                }
            }
        }

        public override void Trigger()
        {
            VisualEffect();
            m_Piece.VisualEffect.StallionEffect();
            // The reward is a skipped enemy turn.
            SingletonMonoBehaviour<EnemyManager>.Instance.SkipTurn();
        }
        #endregion
    }
}
