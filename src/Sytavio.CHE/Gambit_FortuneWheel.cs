/*
 * At the start of each game, the INGAME state right after BOARD_PLACEMENT, rolls an m_Numerator in
 * m_Denumerator chance (1 in 7 by default) under FORTUNE_WHEEL_CHANCE and, on success, turns every
 * black piece in the scene to gold. m_SaveOccurrence marks the span from that roll until the next
 * player turn or board placement.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_FortuneWheel : BaseGambit
    {
        [SerializeField] int m_Numerator = 1;
        [SerializeField] int m_Denumerator = 7;
        bool m_SaveOccurrence;
        readonly string m_OccurenceName = "FORTUNE_WHEEL_CHANCE";

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            TurnManager.Instance.OnPlayerTurn += SaveOccurrence;
        }

        private void OnDestroy()
        {
            // If the gambit is destroyed inside that span, GetAndDecrement is called on the same
            // key the roll used; after the player's first turn the roll is left as it is.
            if (m_SaveOccurrence)
            {
                OccurrenceManager.Instance.GetAndDecrement(m_OccurenceName);
            }
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= SaveOccurrence;
            }
        }

        private void SaveOccurrence()
        {
            m_SaveOccurrence = false;
        }

        private void Behave(State state)
        {
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return; // So it doesn't go back to initial state after resume
            }
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return; // So it doesn't go back to initial state after resume
            }
            if (state == State.INGAME && GameManager.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                Trigger();
            }
            if (state == State.BOARD_PLACEMENT)
            {
                m_SaveOccurrence = false;
            }
        }

        public override void Trigger()
        {
            // Set before the roll, so it is true whether the roll succeeds or fails.
            m_SaveOccurrence = true;
            if (!ChanceManager.Instance.ComputeChance(m_Numerator, m_Denumerator, m_OccurenceName))
            {
                m_Gambit.Nope();
                return;
            }
            foreach (BasePieceBehaviour item in FindObjectsOfType<BasePieceBehaviour>())
            {
                if (item.PieceColor == PieceColor.BLACK)
                {
                    item.Modifier.TurnToGold();
                    item.GetComponent<PieceVisualEffect>().TurnToGold();
                    item.VisualEffect.FortuneWheelEffect();
                }
            }
            VisualEffect();
        }
    }
}
