/*
 * When a golden tile is used by a king, or by any piece while anarchist mode is on, makes the
 * enemy skip its turn. It also remembers that piece for the effect Trigger plays.
 */
using DG.Tweening;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Dainsleif : BaseGambit
    {
        private BasePieceBehaviour m_Piece = null;

        private void Start()
        {
            TileManager.Instance.OnGoldenTileUsed += Behave;
        }

        private void OnDestroy()
        {
            if (TileManager.Instance) TileManager.Instance.OnGoldenTileUsed -= Behave;
        }

        private void Behave(BasePieceBehaviour piece, TileBehaviour tile)
        {
            if (piece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
            {
                m_Piece = piece;
                EnemyManager.Instance.SkipTurn();
            }
        }

        public override void Trigger()
        {
            // Relies on m_Piece set by Behave; it is null before the first qualifying use.
            m_Piece.VisualEffect.DainsleifEffect();
            VisualEffect();
        }
    }
}
