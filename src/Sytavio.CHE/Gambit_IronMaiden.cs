/*
 * At each round start, the move from BOARD_PLACEMENT to INGAME, pays m_CoinToEarn coins, 5 by
 * default, if a queen sits in the player's stock. Returns from pause or run info are ignored.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_IronMaiden : BaseGambit
    {

        [SerializeField] private int m_CoinToEarn = 5;


        void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }

        void Behave(State state)
        {

            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }

            if (state == State.INGAME && GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                Trigger();
            }

        }

        void OnDestroy()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }


        public override void Trigger()
        {
            // Empty places are skipped. The loop returns at the first queen, so several queens in
            // stock still pay only once.
            foreach (TileBehaviour tile in StockManager.Instance.Places)
            {
                if (tile.Piece == null)
                {
                    continue;
                }
                if (tile.Piece.GetPieceType() == PieceType.QUEEN)
                {
                    // The effect and the coins use the queen's own transform, so the money spawns
                    // on it.
                    tile.Piece.VisualEffect.IronMaidenEffect();
                    MoneyAnimationManager.Instance.SpawnMoney(tile.Piece.transform, m_CoinToEarn);
                    ChessDataManager.Instance.IncreaseCoin(m_CoinToEarn);
                    VisualEffect();
                    return;
                }
            }
        }


    }
}
