/*
 * When PieceManager reports a protected piece, rolls a chance and, on success, adds a copy of that
 * piece's type to the stock. Each piece can be copied at most once between two entries into
 * BOARD_PLACEMENT, tracked in m_PiecesUsed. Behave must fill m_Piece before it calls Trigger.
 */
using Sytavio.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Seraphin : BaseGambit
    {
        /// <summary>
        /// Default odds are 1 in 2, passed to ChanceManager.ComputeChance.
        /// </summary>
        [SerializeField] private int m_Numerator = 1, m_Denumerator = 2;
        private BasePieceBehaviour m_Piece;
        private List<BasePieceBehaviour> m_PiecesUsed = new List<BasePieceBehaviour>();

        private void Start()
        {
            SingletonMonoBehaviour<PieceManager>.Instance.OnProtectPiece += Behave;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
        }

        private void Reset(State state)
        {
            // Only entering board placement starts a fresh round of copies.
            if (state != State.BOARD_PLACEMENT) return;

            m_PiecesUsed.Clear();
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PieceManager>.Instance)
            {
                SingletonMonoBehaviour<PieceManager>.Instance.OnProtectPiece -= Behave;
            }

            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }
        }

        private void Behave(BasePieceBehaviour piece)
        {
            if (!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()) return;

            // The room check comes first, so a full stock skips both the roll and m_Gambit.Nope().
            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, "SERPAHIN_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            // Destroyed pieces compare equal to null in Unity, so they are pruned here and the
            // list does not keep dead entries.
            m_PiecesUsed.RemoveAll(p => p == null);

            if (m_PiecesUsed.Contains(piece))
            {
                piece.VisualEffect.SpawnText((string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["ingame"]["already-used"]);
                return;
            }

            m_PiecesUsed.Add(piece);
            m_Piece = piece;

            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            m_Piece.VisualEffect.SeraphinEffect();
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_Piece.GetPieceType(true), transform.position, false, false, false, false);
        }
    }
}
