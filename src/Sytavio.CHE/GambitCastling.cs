using Sytavio.Core;
using System.Collections.Generic;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitCastling : BaseGambit
    {
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 3;
        BasePieceBehaviour m_RookPiece;
        BasePieceBehaviour m_KingPiece;
        TileBehaviour m_Tile;
        readonly List<TileVisual> m_Tiles = new List<TileVisual>();
        void Start()
        {
            SelectionManager.Instance.OnMove += Behave;
        }
        void OnDestroy()
        {
            if (SelectionManager.Instance)
            {
                SelectionManager.Instance.OnMove -= Behave;
            }
        }
        void Behave(BasePieceBehaviour piece, TileBehaviour a)
        {
            bool hasRook = false;
            bool hasKing = false;
            foreach (BasePieceBehaviour playerPiece in BoardManager.Instance.GetPlayerPiecesInBoard())
            {
                if (playerPiece.GetPieceType() == PieceType.KING || GambitManager.Instance.AnarchistEnable)
                {
                    m_KingPiece = playerPiece;
                    hasKing = true;
                    if (hasRook)
                    {
                        break;
                    }
                }
                if (playerPiece.GetPieceType() == PieceType.ROOK)
                {
                    m_RookPiece = playerPiece;
                    hasRook = true;
                    if (hasKing)
                    {
                        break;
                    }
                }
            }
            if (!hasKing || !hasRook)
            {
                return;
            }
            if (ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "CASTLING_CHANCE"))
            {
                StartCoroutine(CO_Trigger(0.3f));
            }
            else
            {
                m_Gambit.Nope();
            }

        }
        public override void Trigger()
        {
            m_RookPiece.VisualEffect.CastlingEffect();
            m_KingPiece.VisualEffect.CastlingEffect();
            VisualEffect();
            EnemyManager.Instance.SkipTurn();
        }
    }
}
