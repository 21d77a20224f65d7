/*
 * Pays coins for each white bishop on the board when play passes from board placement into the
 * game. Start subscribes to the game manager's state changes and OnDestroy unsubscribes.
 */
using Sytavio.Core;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitChurch : BaseGambit
    {
        [SerializeField] int m_CoinPerBishop = 2;
        void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }
        void OnDestroy()
        {
            // Unity's bool conversion is false once the manager is destroyed, so teardown order
            // doesn't matter.
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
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
        public override void Trigger()
        {
            // Ensures the effect plays at most once per trigger, and only if a white bishop
            // exists.
            bool visual = false;
            foreach (BasePieceBehaviour piece in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (piece.PieceColor == PieceColor.WHITE && piece.GetPieceType() == PieceType.BISHOP)
                {
                    if (!visual)
                    {
                        VisualEffect();
                    }
                    visual = true;
                    // With the default of 2, three white bishops add 6 coins, each with its own
                    // coin animation.
                    MoneyAnimationManager.Instance.SpawnMoney(piece.transform, m_CoinPerBishop);
                    ChessDataManager.Instance.IncreaseCoin(m_CoinPerBishop);
                }
            }
        }
    }
}
