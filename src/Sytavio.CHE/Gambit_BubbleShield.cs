/*
 * Once per player turn, answers a piece being protected by shielding one other random white piece
 * on the board, if a chance roll succeeds. Behave gates the event and records the protected piece.
 * Trigger picks and shields the partner. Reset, hooked to the player-turn event, rearms the
 * gambit.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_BubbleShield : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;

        private BasePieceBehaviour m_Piece = null;

        /// <summary>
        /// Set only after a successful roll, so a failed roll leaves later protect events in the
        /// same turn free to roll again; Reset clears it when the player's turn comes round.
        /// </summary>
        private bool m_Used;

        private void Start()
        {
            PieceManager.Instance.OnProtectPiece += Behave;

            TurnManager.Instance.OnPlayerTurn += Reset;
        }

        private void OnDestroy()
        {
            if (PieceManager.Instance) PieceManager.Instance.OnProtectPiece -= Behave;
            if (TurnManager.Instance) TurnManager.Instance.OnPlayerTurn -= Reset;
        }

        private void Reset()
        {
            m_Used = false;
        }

        private void Behave(BasePieceBehaviour piece)
        {
            if (m_Used) return;

            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "BUBBLE_SHIELD_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            m_Used = true;
            m_Piece = piece;
            Trigger();
        }

        /// <summary>
        /// The gambit's own effect plays before candidates are gathered, so with no eligible piece
        /// the effect still shows but nothing is shielded, and m_Used stays set.
        /// </summary>
        public override void Trigger()
        {
            VisualEffect();

            var candidates = new List<BasePieceBehaviour>();
            var pieces = FindObjectsOfType<BasePieceBehaviour>();

            foreach (var p in pieces)
            {
                // Candidates are white pieces not in stock, excluding the piece whose protection
                // started this.
                if (p.PieceColor == PieceColor.WHITE && !p.InStock && p != m_Piece)
                {
                    candidates.Add(p);
                }
            }

            if (candidates.Count > 0)
            {
                // The result indexes the list directly, so it must fall below candidates.Count;
                // with three candidates it is 0, 1 or 2.
                int indexPiece = ChessDataManager.Instance.GetRandomOccurrence("BUBBLE_SHIELD", 0,
                    candidates.Count);
                var pieceToShield = candidates[indexPiece];

                pieceToShield.Modifier.Protect();
                pieceToShield.VisualEffect.BubbleShieldEffect();
                pieceToShield.CurrentTile.TileVisual.ShieldEffect();
                m_Piece.VisualEffect.BubbleShieldEffect();
            }
        }
    }
}
