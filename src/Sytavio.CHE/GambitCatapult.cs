using Sytavio.Core;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitCatapult : BaseGambit
    {
        BasePieceBehaviour m_Piece;
        void Start()
        {
            SelectionManager.Instance.OnCapture += Capture;
        }
        void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnCapture -= Capture;
            }
        }
        void Capture(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturingPiece.GetPieceType() == PieceType.ROOK)
            {
                foreach (TileBehaviour tileNeighb in capturedPiece.GetNeighbourTiles())
                {
                    if (tileNeighb.Piece != null && tileNeighb.Piece != capturingPiece)
                    {
                        return;
                    }
                }
                m_Piece = capturingPiece;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }
        public override void Trigger()
        {
            m_Piece.VisualEffect.CatapultEffect();
            VisualEffect();
            EnemyManager.Instance.SkipTurn();
        }
    }
}
