/*
 * When a round begins, meaning the state moves from BOARD_PLACEMENT to INGAME, gives the player
 * one random gambit they don't own, if a slot is free. Flags record that a gift was drawn and
 * whether the weighted random draw was used. They stay set until the next player turn or a return
 * to board placement. If the gambit is destroyed while they are set, OnDestroy calls
 * GetAndDecrement on the occurrence keys involved.
 */
using UnityEngine;
using Sytavio.Core;
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class Gambit_GrandMaGift : BaseGambit
    {
        bool m_SaveOccurrence = false;
        bool m_SaveOccurrence_3 = false;
        readonly string m_OccurenceName = "GRAND_MA_GIFT";
        readonly string m_OccurenceName_3 = "WEIGHTED_RANDOM_GAMBIT_2";

        void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            TurnManager.Instance.OnPlayerTurn += SaveOccurrence;
            BuildBalanceManager.Instance.OnUseWeightedRandom += SaveOccurrence_3;
        }

        void OnDestroy()
        {
            // This only runs inside the window between a gift and the next player turn.
            // WEIGHTED_RANDOM_GAMBIT_2 is touched only if OnUseWeightedRandom fired in that
            // window.
            if (m_SaveOccurrence)
            {
                OccurrenceManager.Instance.GetAndDecrement(m_OccurenceName);
                OccurrenceManager.Instance.GetAndDecrement("WEIGHTED_RANDOM_GAMBIT_1");
                if (m_SaveOccurrence_3)
                {
                    OccurrenceManager.Instance.GetAndDecrement(m_OccurenceName_3);
                }
            }
            if (GameManager.Instance != null)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (TurnManager.Instance != null)
            {
                TurnManager.Instance.OnPlayerTurn -= SaveOccurrence;
            }
            if (BuildBalanceManager.Instance != null)
            {
                BuildBalanceManager.Instance.OnUseWeightedRandom -= SaveOccurrence_3;
            }
        }

        void SaveOccurrence_3()
        {
            m_SaveOccurrence_3 = true;
        }

        void SaveOccurrence()
        {
            m_SaveOccurrence = false;
            m_SaveOccurrence_3 = false;
        }

        void Behave(State state)
        {

            // State changes coming back from pause or the run info screen are ignored, so resuming
            // from them grants no second gift.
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
                m_SaveOccurrence = false;
                m_SaveOccurrence_3 = false;
            }

        }

        public override void Trigger()
        {
            if (GambitManager.Instance.IsFull())
            {
                return;
            }
            VisualEffect();
            m_SaveOccurrence = true;
            GambitPlaceBehaviour behaviour = GambitManager.Instance.GetGambitPlace();
            SO_Gambit info = GambitLibrary.Instance.GetRandomUnpossessedGambit(m_OccurenceName);

            // The prefab is looked up by the position of info in GambitsInfo, so Gambits and
            // GambitsInfo must be index-aligned.
            GambitBehaviour gambit = Instantiate(GambitLibrary.Instance.Gambits[GambitLibrary.Instance.GambitsInfo.IndexOf(info)], transform.position, Quaternion.identity, behaviour.GambitParent);


            behaviour.CurrentGambit = gambit;

            gambit.transform.localScale = Vector3.zero;

            // The new gambit pops up from zero scale over 0.3 seconds, then starts following its
            // slot once that pop ends.
            gambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            gambit.transform.DOFollow(behaviour.GambitParent, 0.2f).SetDelay(0.3f);
        }
    }
}
