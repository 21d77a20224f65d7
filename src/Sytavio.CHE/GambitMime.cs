/*
 * Makes the enemy skip a turn when a bishop captures on a tile whose color TileManager maps to
 * white. Capture records the bishop and passes a 0.3 s delay to CO_Trigger. Trigger then plays the
 * bishop's and the gambit's effects and calls EnemyManager.SkipTurn.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitMime:BaseGambit
	{
        BasePieceBehaviour m_Piece;
		void Start()
		{
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Capture;
		}

        void OnDestroy()
		{
            if(SingletonMonoBehaviour<SelectionManager>.Instance){
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Capture;
            }
        }

        private void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile){
            if(capturingPiece.GetPieceType(false) == PieceType.BISHOP && SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE){
                m_Piece=capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }

		public override void Trigger()
		{
            // m_Piece holds the most recent qualifying bishop.
            m_Piece.VisualEffect.MimeEffect();
            VisualEffect();
            SingletonMonoBehaviour<EnemyManager>.Instance.SkipTurn();
        }
	}
}
