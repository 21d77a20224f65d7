/*
 * Once per player turn, when PieceManager reports a protected piece, rolls a chance and on success
 * gives a shield to a different random white piece on the board. m_Used blocks further rolls until
 * TurnManager's OnPlayerTurn resets it, and Behave stores the source piece in m_Piece before
 * Trigger runs.
 */
using UnityEngine;
using Sytavio.Core;
using System.Collections.Generic;

namespace Sytavio.CHE
{
    public class Gambit_Shield : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1, m_Denumerator = 2;
        private BasePieceBehaviour m_Piece;
        private bool m_Used;

        private void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnProtectPiece += Behave;
            SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn += Reset;
        }

        private void Reset() => m_Used = false;

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnProtectPiece -= Behave;
            }
            if (SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn -= Reset;
            }
        }

        private void Behave(BasePieceBehaviour piece)
        {
            // Later protections in the same turn are ignored without a roll.
            if (m_Used) return;

            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "SHIELD_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            // Set before Trigger, so even a Trigger that finds no target uses up this turn's
            // shield.
            m_Used = true;
            m_Piece = piece;
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();

            List<BasePieceBehaviour> whitePieces = new List<BasePieceBehaviour>();
            foreach(BasePieceBehaviour p in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (p.PieceColor != PieceColor.WHITE) continue;
                if (p.InStock) continue;
                // The piece that set this off is excluded, so the shield always lands on another
                // piece.
                if (p == m_Piece) continue;

                whitePieces.Add(p);
            }

            if (whitePieces.Count <= 0) return;

            int safeBreaker = 0;
            BasePieceBehaviour target = whitePieces[SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("SHIELD", 0, whitePieces.Count)];
            // Rerolls while the chosen piece's tile is still animating, for up to 100 tries.
            while (target.CurrentTile.TileVisual.IsModifying && safeBreaker < 100)
            {
                safeBreaker++;
                target = whitePieces[SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("SHIELD", 0, whitePieces.Count)];
            }
            // When the counter reached 100, nothing is protected.
            if (safeBreaker == 100) return;

            target.Modifier.Protect();
            target.VisualEffect.ShieldEffect();
            target.CurrentTile.TileVisual.ShieldEffect();
            m_Piece.VisualEffect.ShieldEffect();
        }
    }
}
