/*
 * When a piece is gilded, may gild one other white piece too, at most once per player turn. Behave
 * rolls an m_Numerator in m_Denumerator chance (1 in 2 by default) under GOLDEN_IDOL_CHANCE and
 * stores the source piece in m_Piece, and Trigger then picks the second piece at random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_GoldenIdol : BaseGambit
    {
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 2;
        BasePieceBehaviour m_Piece;
        bool m_Used;
        private void Start()
        {
            PieceManager.Instance.OnGoldenizePiece += Behave;
            TurnManager.Instance.OnPlayerTurn += Reset;
        }

        private void OnDestroy()
        {
            if (PieceManager.Instance)
            {
                PieceManager.Instance.OnGoldenizePiece -= Behave;
            }
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= Reset;
            }
        }
        private void Reset()
        {
            m_Used = false;
        }

        private void Behave(BasePieceBehaviour piece)
        {
            if (m_Used)
            {
                return;
            }
            // A failed roll leaves m_Used false, so each further gilding in the same turn gets a
            // new roll.
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "GOLDEN_IDOL_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }
            // m_Used is set before Trigger, so any OnGoldenizePiece raised later this turn,
            // including one for the piece Trigger gilds, returns at the guard.
            m_Used = true;
            m_Piece = piece;
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            List<BasePieceBehaviour> initialListOfPieces = new List<BasePieceBehaviour>();
            foreach (BasePieceBehaviour item in FindObjectsOfType<BasePieceBehaviour>())
            {
                // Candidates are white pieces not in stock, other than the source; the gambit's
                // effect has already played even when none qualify.
                if (item.PieceColor == PieceColor.WHITE && !item.InStock && item != m_Piece)
                {
                    initialListOfPieces.Add(item);
                }
            }
            if (initialListOfPieces.Count <= 0)
            {
                return;
            }
            BasePieceBehaviour otherPieceSelected = initialListOfPieces[ChessDataManager.Instance.GetRandomOccurrence("GOLDEN_IDOL", 0, initialListOfPieces.Count)];
            otherPieceSelected.Modifier.TurnToGold();
            otherPieceSelected.VisualEffect.TurnToGold();
            otherPieceSelected.VisualEffect.GoldenIdolEffect();
            otherPieceSelected.CurrentTile.TileVisual.GoldEffect();
            m_Piece.VisualEffect.GoldenIdolEffect();
        }
    }
}
