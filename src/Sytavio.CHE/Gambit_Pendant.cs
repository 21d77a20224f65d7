/*
 * When a piece is blessed, and at most once per player turn, a chance roll may give a benediction
 * to another random white piece. m_Used blocks further triggers until OnPlayerTurn calls Reset.
 * Trigger gathers white pieces that are not in stock, excludes the blessed piece and picks one
 * with a keyed random draw. It blesses that piece, plays the pendant and tile benediction effects
 * on it, and plays the pendant effect on the source piece.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;
using TMPro;

namespace Sytavio.CHE
{
    public class Gambit_Pendant : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;


        private BasePieceBehaviour m_Piece;
        private bool m_Used;

        #region INITIALIZE
        private void Start()
        {
            PieceManager.Instance.OnBlessPiece += Behave;
            TurnManager.Instance.OnPlayerTurn += Reset;

        }

        private void Reset()
        {
            m_Used = false;
        }

 

        private void OnDestroy()
        {
            if (PieceManager.Instance)
            {
                PieceManager.Instance.OnBlessPiece -= Behave;
            }
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= Reset;
            }
        }
        #endregion

        #region BEHAVIOUR

        private void Behave(BasePieceBehaviour piece)
        {
            // The check comes before the roll, so a used pendant makes no roll and shows no Nope
            // until the next player turn.
            if (m_Used) return;
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "PENDANT_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            // Set before Trigger runs, so the pendant counts as used even if Trigger finds no
            // other piece.
            m_Used = true;
            m_Piece = piece;
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            List<BasePieceBehaviour> pieces = new List<BasePieceBehaviour>();
            // Scans every BasePieceBehaviour in the scene rather than a manager's lists.
            BasePieceBehaviour[] allPieces = FindObjectsOfType<BasePieceBehaviour>();
            foreach(BasePieceBehaviour piece in allPieces)
            {
                if(piece.PieceColor == PieceColor.WHITE)
                {
                    if(!piece.InStock)
                    {
                        if(piece != m_Piece)
                        {
                            pieces.Add(piece);
                        }
                    }
                }
            }
            // With no other white piece on the board, returns after the gambit's effect but before
            // any benediction or the source piece's effect.
            if(pieces.Count <= 0)
            {
                return;
            }
            int random = ChessDataManager.Instance.GetRandomOccurrence("PENDANT", 0, pieces.Count);
            pieces[random].Modifier.Benediction();
            pieces[random].VisualEffect.PendantEffect();
            pieces[random].CurrentTile.TileVisual.BenedictionEffect();

            m_Piece.VisualEffect.PendantEffect();


        }

        #endregion


    }
}
