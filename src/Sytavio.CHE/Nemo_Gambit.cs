/*
 * When play moves from BOARD_PLACEMENT to INGAME, the gambit starts CO_Trigger with a 1 s delay.
 * Trigger rolls an m_Numerator in m_Denumerator chance (1 in 5 by default) to place a random
 * unpossessed gambit in a free gambit slot. The roll and the gambit pick go through ChanceManager
 * and GambitLibrary under occurrence names, and three flags record which counters were touched
 * since the last player turn. If the object is destroyed while a flag is still set, OnDestroy
 * calls GetAndDecrement on the matching counters. The flags are cleared on each OnPlayerTurn and
 * on entering BOARD_PLACEMENT.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE{
    public class Nemo_Gambit : BaseGambit
    {
        [SerializeField] private int m_Numerator = 1;
        [SerializeField] private int m_Denumerator = 5;

        private readonly string m_OccurenceName_1 = "NEMO_CHANCE";

        private readonly string m_OccurenceName_2 = "NEMO_GAMBIT";
        private readonly string m_OccurenceName_3 = "WEIGHTED_RANDOM_GAMBIT_2";

        /// <summary>
        /// Set when the chance roll runs; while it is still set, OnDestroy decrements the chance
        /// counter.
        /// </summary>
        private bool m_SaveOccurrence_1;
        /// <summary>
        /// Set only on a successful roll; on destroy it decrements both the random gambit counter
        /// and WEIGHTED_RANDOM_GAMBIT_1.
        /// </summary>
        private bool m_SaveOccurrence_2;
        /// <summary>
        /// Set by BuildBalanceManager.OnUseWeightedRandom.
        /// </summary>
        private bool m_SaveOccurrence_3;

        void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
            SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn += SaveOccurrence;
            SingletonMonoBehaviour<BuildBalanceManager>.Instance.OnUseWeightedRandom += SaveOccurrence_3;
        }

        void OnDestroy()
        {
            if(this.m_SaveOccurrence_1)
            {
                SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndDecrement(m_OccurenceName_1);
            }

            if (this.m_SaveOccurrence_2)
            {
                SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndDecrement(m_OccurenceName_2);
                SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndDecrement("WEIGHTED_RANDOM_GAMBIT_1");
            }

            if(m_SaveOccurrence_3)
            {
                SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndDecrement(m_OccurenceName_3);
            }

            if(SingletonMonoBehaviour<TurnManager>.Instance)
            {
                SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn-= SaveOccurrence;
            }

            if(SingletonMonoBehaviour<GameManager>.Instance)
            {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }

            if(SingletonMonoBehaviour<BuildBalanceManager>.Instance)
            {
                SingletonMonoBehaviour<BuildBalanceManager>.Instance.OnUseWeightedRandom -= SaveOccurrence_3;
            }
        }

        /// <summary>
        /// Runs on each player turn, so rolls from an earlier turn are no longer undone on destroy.
        /// </summary>
        void SaveOccurrence()
        {
            m_SaveOccurrence_1 = false;
            m_SaveOccurrence_2 = false;
            m_SaveOccurrence_3 = false;
        }

        void SaveOccurrence_3()
        {
            m_SaveOccurrence_3 = true;
        }
        void Behave(State state)
        {
            // The PreviousState check means only a switch into INGAME straight from
            // BOARD_PLACEMENT rolls, not an entry from any other state.
            if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
            {
                StartCoroutine(CO_Trigger(1f));
            }
            if(state== State.BOARD_PLACEMENT)
            {
                m_SaveOccurrence_1 = false;
                m_SaveOccurrence_2 = false;
                m_SaveOccurrence_3 = false;
            }
        }

        public override void Trigger()
        {
            foreach (BasePieceBehaviour b in SingletonMonoBehaviour<PieceManager>.Instance.GetWhitePieces())
            {
                if(b.GetPieceType()!= PieceType.PAWN)
                {
                    return;
                }
                if (SingletonMonoBehaviour<GambitManager>.Instance.MinirookActivated)
                {
                    SingletonMonoBehaviour<GambitManager>.Instance.OnMiniRookDeny?.Invoke();
                    return;
                }
            }


            // With no free slot the method stops before rolling, so no chance counter is touched.
            if (SingletonMonoBehaviour<GambitManager>.Instance.IsFull())
            {
                return;
            }

            if (!SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(m_Numerator, m_Denumerator, m_OccurenceName_1))
            {
                // A failed roll still marks the chance counter, though not the gambit counter, and
                // shows the Nope feedback.
                m_SaveOccurrence_1 = true;
                m_SaveOccurrence_2 = false;

                m_Gambit.Nope();
                return;
            }

            m_SaveOccurrence_1 = true;
            m_SaveOccurrence_2 = true;

            GambitPlaceBehaviour gambitPlace = SingletonMonoBehaviour<GambitManager>.Instance.GetGambitPlace();
            SO_Gambit gambitToAdd = SingletonMonoBehaviour<GambitLibrary>.Instance.GetRandomUnpossessedGambit(m_OccurenceName_2);
            // Gambits and GambitsInfo are indexed in parallel: the prefab at gambitToAdd's
            // position in GambitsInfo is instantiated under the slot's GambitParent.
            GambitBehaviour gambit = Instantiate(SingletonMonoBehaviour<GambitLibrary>.Instance.Gambits[SingletonMonoBehaviour<GambitLibrary>.Instance.GambitsInfo.IndexOf(gambitToAdd)], transform.position, Quaternion.identity, gambitPlace.GambitParent);
            gambitPlace.CurrentGambit = gambit;

            // Starts invisible and pops to full size with an OutBack ease over 0.3 s, then follows
            // GambitParent over 0.2 s once the pop is done.
            gambit.transform.localScale = Vector3.zero;
            gambit.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
            gambit.transform.DOFollow(gambitPlace.GambitParent, .2f).SetDelay(.3f);
            VisualEffect();
        }
    }
}
