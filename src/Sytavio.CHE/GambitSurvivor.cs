/*
 * On a change to WIN, unless it returns from PAUSE or RUN_INFO, pays COIN_EARN coins when exactly
 * one player piece is left on the board.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// If all pieces are captured or removed except 1, earn 5 on win.
    /// </summary>
    public class GambitSurvivor : BaseGambit
    {
        /// <summary>
        /// The same value is used both for each money animation and for the single coin increase.
        /// </summary>
        [SerializeField] private int COIN_EARN = 5;

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        private void Behave(State state)
        {
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }

            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }

            if (state != State.WIN)
            {
                return;
            }

            Trigger();
        }

        public override void Trigger()
        {
            // Counted at the moment of WIN: exactly one player piece on the board pays out, and
            // zero or two pieces give nothing.
            bool proc = BoardManager.Instance.GetPlayerPiecesInBoardCount() == 1;

            if (!proc)
            {
                return;
            }

            // A money animation showing COIN_EARN is spawned for every piece of either colour that
            // is not in stock, while the coin total rises by COIN_EARN only once.
            foreach (var piece in GameObject.FindObjectsOfType<BasePieceBehaviour>())
            {
                if (!piece.InStock)
                {
                    piece.VisualEffect.SurvivorEffect();
                    MoneyAnimationManager.Instance.SpawnMoney(piece.transform, COIN_EARN);
                }
            }

            VisualEffect();
            ChessDataManager.Instance.IncreaseCoin(COIN_EARN);
        }
    }
}
