/*
 * While present, sets GambitManager.ScreamEnable. Each time TileManager reports a piece using a
 * phantom tile, it rolls a 1 in 2 chance by default; on a hit, if stock has room, it adds a
 * phantom piece of the same type to stock at this gambit's position and plays the effect. A failed
 * roll shows Nope, while a hit with a full stock shows nothing.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// When a piece lands on a phantom tile, spawn a phantom copy of it in stock. (1/2 chance)
    /// </summary>
    public class GambitScream : BaseGambit
    {
        /// <summary>
        /// Chance inputs passed to ChanceManager under the SCREAM_CHANCE key.
        /// </summary>
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 2;

        private void Start()
        {
            GambitManager.Instance.ScreamEnable = true;
            TileManager.Instance.OnPhantomTileUsed += Effect;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.ScreamEnable = false;
            }

            if (TileManager.Instance)
            {
                TileManager.Instance.OnPhantomTileUsed -= Effect;
            }
        }

        private void Effect(BasePieceBehaviour piece, TileBehaviour a)
        {
            bool proc = ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, "SCREAM_CHANCE");

            if (!proc)
            {
                m_Gambit.Nope();
                return;
            }

            if (StockManager.Instance.RoomAvailable())
            {
                // The last argument, true, is the phantom flag, matching the argument GambitSoul
                // passes as phantom, so the stock copy is a phantom.
                StockManager.Instance.AddPiece(piece.GetPieceType(), transform.position, false, false, true);
                Trigger();
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
