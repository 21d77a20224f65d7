/*
 * At the start of each round, from BOARD_PLACEMENT to INGAME, rolls for a coin gift. A first roll
 * of 1 in 5 pays 5 coins; otherwise a second roll of 1 in 3 pays 2; otherwise Nope. Flags track
 * which chance keys were rolled since the last player turn or board placement. OnDestroy calls
 * GetAndDecrement on each flagged key.
 */
using UnityEngine;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Gambit_GrandMaLetter : BaseGambit
    {
        bool m_SaveOccurrence_1 = false;
        bool m_SaveOccurrence_2 = false;
        readonly string m_OccurenceName_1 = "GRANDMA_LETTER_1_CHANCE";
        readonly string m_OccurenceName_2 = "GRANDMA_LETTER_2_CHANCE";
        void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            TurnManager.Instance.OnPlayerTurn += SaveOccurrence;
        }

        void OnDestroy()
        {
            
            // The flags are cleared by the next player turn, so this only happens if the gambit is
            // destroyed between a round start and that turn.
            if (m_SaveOccurrence_1)
            {
                OccurrenceManager.Instance.GetAndDecrement(m_OccurenceName_1);
            }
            if (m_SaveOccurrence_2)
            {
                OccurrenceManager.Instance.GetAndDecrement(m_OccurenceName_2);
            }
            if (GameManager.Instance != null)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (TurnManager.Instance != null)
            {
                TurnManager.Instance.OnPlayerTurn -= SaveOccurrence;
            }
        }

        void SaveOccurrence()
        {
            m_SaveOccurrence_1 = false;
            m_SaveOccurrence_2 = false;
        }

        void Behave(State state)
        {

            // Returns from pause or run info are not round starts, so they are ignored.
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

            if (state == State.BOARD_PLACEMENT)
            {
                m_SaveOccurrence_1 = false;
                m_SaveOccurrence_2 = false;
            }

        }

        public override void Trigger()
        {
            // The first key is flagged in every branch, and the second only when its roll was
            // reached, so OnDestroy decrements exactly the keys that were rolled.
            if (ChanceManager.Instance.ComputeChance(1, 5, m_OccurenceName_1))
            {
                m_SaveOccurrence_1 = true;
                m_SaveOccurrence_2 = false;
                VisualEffect();
                ChessDataManager.Instance.IncreaseCoin(5);
                MoneyAnimationManager.Instance.SpawnMoney(transform, 5);
            } else if (ChanceManager.Instance.ComputeChance(1, 3, m_OccurenceName_2))
            {
                m_SaveOccurrence_1 = true;
                m_SaveOccurrence_2 = true;
                VisualEffect();
                //Gain (2)
                ChessDataManager.Instance.IncreaseCoin(2);
                MoneyAnimationManager.Instance.SpawnMoney(transform, 2);

            } else
            {
                m_SaveOccurrence_1 = true;
                m_SaveOccurrence_2 = true;
                // No coins and no effect here; Nope is the only feedback when both rolls fail.
                m_Gambit.Nope();
            }
        }
    }
}
