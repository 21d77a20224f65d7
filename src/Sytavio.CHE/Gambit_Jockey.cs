/*
 * Pays m_MoneyToEarn coins, 2 by default, each time the game state becomes WIN, except while
 * crumble mode is on.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Jockey : BaseGambit
    {
        [SerializeField] private int m_MoneyToEarn = 2;
        void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
        }

        void OnDestroy()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }

        /// <summary>
        /// Unlike the round-start gambits, this doesn't check PreviousState, so every change into
        /// WIN counts.
        /// </summary>
        void Behave(global::Sytavio.Core.State state)
        {
            if (state != global::Sytavio.Core.State.WIN)
            {
                return;
            }

            if (CrumbleManager.Instance.CrumbleMode)
            {
                return;
            }

            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
            ChessDataManager.Instance.IncreaseCoin(m_MoneyToEarn);
            MoneyAnimationManager.Instance.SpawnMoney(transform, m_MoneyToEarn);
        }
    }
}
