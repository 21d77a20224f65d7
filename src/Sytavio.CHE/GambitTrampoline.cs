/*
 * On each in-game placement, rolls ComputeChance with m_Numerator and m_Denumerator. On success it
 * adds another piece of the placed type to stock. A failed roll calls m_Gambit.Nope before
 * returning.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitTrampoline : BaseGambit
    {
        /// <summary>
        /// Defaults pass 1 and 2 to ComputeChance under the key TRAMPOLINE_CHANCE.
        /// </summary>
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 2;

        #region UNITY API
        
        private void Start()
        {
            SelectionManager.Instance.OnPlacePieceOnBoardInGame += Effect;
        }

        private void OnDestroy()
        {
            if (SelectionManager.Instance)
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= Effect;
        }
        #endregion

        private void Effect(BasePieceBehaviour piece, TileBehaviour __)
        {
            // Checked first, so a full stock neither rolls nor shows the Nope feedback.
            if (!StockManager.Instance.RoomAvailable())
                return;

            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "TRAMPOLINE_CHANCE"))
            {
                m_Gambit.Nope();
                return;
            }

            StockManager.Instance.AddPiece(piece.GetPieceType(), transform.position);
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
