/*
 * Tracks how many times the player may skip a turn and performs the skip. The count resets to the
 * default at each board placement or piece selection, is loaded from the save on run load, and
 * drops with each Wait unless the coconut juice gambit is active. Chaos mode blocks waiting from
 * its start until the next enemy turn. Wait hands the turn to the enemy by raising
 * SelectionManager's events, unless an OnWait listener called WaitBeforeEnemyTurn to do it later.
 */
using System;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class WaitManager : SingletonMonoBehaviour<WaitManager>
    {
        #region Fields

        [Header("Settings")]
        [SerializeField] private int m_DefaultWaitCount = 3;

        [Header("State")]
        [SerializeField] private int m_CurrentWait = 3;
        [SerializeField] private bool m_CoconutJuiceGambit;
        [SerializeField] private bool m_CannotWaitBecauseOfChaosMode;

        /// <summary>
        /// Set during OnWait through WaitBeforeEnemyTurn and read right after. It is cleared before
        /// and after that read, so it never carries over to another wait.
        /// </summary>
        private bool m_WaitBeforeEnemyTurn;

        #endregion

        #region Events

        public Action OnWait;
        public Action OnUpdateText;
        public Action OnCoconutJuiceGambitActivated;
        public Action OnCoconutJuiceGambitDisabled;

        #endregion

        #region Properties

        public int DefaultWaitCount { get => m_DefaultWaitCount; set => m_DefaultWaitCount = value; }
        public int CurrentWait { get => m_CurrentWait; set => m_CurrentWait = value; }
        public bool CoconutJuiceGambit { get => m_CoconutJuiceGambit; set => m_CoconutJuiceGambit = value; }
        public bool CannotWaitBecauseOfChaosMode { get => m_CannotWaitBecauseOfChaosMode; set => m_CannotWaitBecauseOfChaosMode = value; }

        #endregion

        #region Unity Events

        protected override void Awake()
        {
            base.Awake();
            m_CurrentWait = m_DefaultWaitCount;
        }

        private void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            TurnManager.Instance.OnEnemyTurn += EndChaosRestriction;
            ChaosModeManager.Instance.OnStartChaosMode += StartChaosRestriction;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (TurnManager.Instance)
            {
                TurnManager.Instance.OnEnemyTurn -= EndChaosRestriction;
            }
            if (ChaosModeManager.Instance)
            {
                ChaosModeManager.Instance.OnStartChaosMode -= StartChaosRestriction;
            }
        }

        #endregion

        #region State

        private void Behave(State state)
        {
            // Coming back from the pause or run info screens is not a new phase, so the counters
            // are left as they were.
            if (GameManager.Instance.PreviousState == State.PAUSE) return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO) return;

            if (state == State.LOAD_RUN)
            {
                // A loaded run gets its saved count, not the default.
                m_CurrentWait = DataManager.Instance.Data.WaitCount;
                m_CannotWaitBecauseOfChaosMode = false;
                OnUpdateText?.Invoke();
            }
            else if (state == State.BOARD_PLACEMENT || state == State.PIECE_SELECTION)
            {
                // Every wave starts with a full wait count
                m_CurrentWait = m_DefaultWaitCount;
                m_CannotWaitBecauseOfChaosMode = false;
                // Clears any deferral left from an earlier wave.
                m_WaitBeforeEnemyTurn = false;
                OnUpdateText?.Invoke();
            }
            else if (state == State.WIN || state == State.LOSE || state == State.RESULT)
            {
                // Only the chaos restriction is lifted when a game ends; the wait count stays
                // until the next wave.
                m_CannotWaitBecauseOfChaosMode = false;
            }
        }

        private void StartChaosRestriction()
        {
            // The piece chosen by the chat has to move: no waiting until the turn is over
            m_CannotWaitBecauseOfChaosMode = true;
        }

        /// <summary>
        /// Runs on every enemy turn, so the restriction lasts at most for the rest of the player's
        /// turn.
        /// </summary>
        private void EndChaosRestriction()
        {
            m_CannotWaitBecauseOfChaosMode = false;
        }

        #endregion

        #region Wait

        /// <summary>
        /// Skips the player's turn: the turn ends as after a move and the enemy plays.
        /// The price (COSTLY_WAIT) and the wait count are checked by the wait button before calling this.
        /// </summary>
        public void Wait()
        {
            // Each guard returns silently, with no count change and no events.
            if (m_CannotWaitBecauseOfChaosMode) return;
            if (GameManager.Instance.CurrentState != State.INGAME) return;
            if (!TurnManager.Instance.CanPlay) return;

            // With the gambit active, waiting costs nothing. Otherwise the count drops but never
            // below zero, and Wait itself does not refuse at zero.
            if (!m_CoconutJuiceGambit && m_CurrentWait > 0)
            {
                m_CurrentWait--;
            }

            // Cleared before OnWait so that only a call made by a listener during this wait
            // counts.
            m_WaitBeforeEnemyTurn = false;
            // CanPlay is false before the listeners run, so a second Wait during them returns at
            // the guard.
            TurnManager.Instance.CanPlay = false;

            OnWait?.Invoke();
            OnUpdateText?.Invoke();

            // A listener (e.g. a promotion) ends the turn itself later on
            if (m_WaitBeforeEnemyTurn)
            {
                m_WaitBeforeEnemyTurn = false;
            }
            else
            {
                SelectionManager.Instance.OnHasPlayed?.Invoke();
            }
            // This event fires in both branches, even when a listener ends the turn later.
            SelectionManager.Instance.OnPlayerMadeAnActionThatEndsItsTurn?.Invoke();
        }

        /// <summary>
        /// Called by an OnWait listener that hands the turn to the enemy itself once it is done.
        /// </summary>
        public void WaitBeforeEnemyTurn()
        {
            m_WaitBeforeEnemyTurn = true;
        }

        #endregion

        #region Coconut Juice

        public void CoconutJuiceGambitActivated()
        {
            m_CoconutJuiceGambit = true;
            OnCoconutJuiceGambitActivated?.Invoke();
        }

        public void CoconutJuiceDisabled()
        {
            m_CoconutJuiceGambit = false;
            OnCoconutJuiceGambitDisabled?.Invoke();
        }

        #endregion
    }
}
