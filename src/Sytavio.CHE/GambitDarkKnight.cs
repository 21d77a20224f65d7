using Sytavio.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitDarkKnight : BaseGambit
    {
        BasePieceBehaviour m_Piece;
        TileBehaviour m_Tile;
        void Start()
        {
            EnemyManager.Instance.OnCapture += Behave;
        }
        void OnDestroy()
        {
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnCapture -= Behave;
            }
        }
        void Behave(BasePieceBehaviour capturingPiece, BasePieceBehaviour capturedPiece, TileBehaviour tile)
        {
            if (capturedPiece.GetPieceType() == PieceType.ROOK)
            {
                m_Piece = capturingPiece;
                m_Tile = tile;
                StartCoroutine(CO_Effect(0.3f + 0.01f));
            }
        }
        IEnumerator CO_Effect(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (m_Tile == null)
            {
                yield break;
            }
            if (m_Tile.TileVisual.IsModifying)
            {
                yield break;
            }
            m_Piece.VisualEffect.DarkKnightEffect();
            VisualEffect();
            Trigger();
        }
        public override void Trigger()
        {
            m_Tile.TurnToShield(false, m_Piece);
        }
    }
}
