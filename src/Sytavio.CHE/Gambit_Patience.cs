/*
 * Shows a "used" marker after a wait has triggered this gambit and hides it again later. Start
 * restores the marker from the saved Patience_Used flag. Trigger, which the base class's
 * CO_Trigger reaches after OnWait, sets that flag, grows the marker and subscribes to OnEnemyTurn.
 * The next enemy turn, or a switch to the BOARD_PLACEMENT or SHOP state, runs _Reset, which clears
 * the flag, unsubscribes and shrinks the marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Patience : BaseGambit
    {
        [SerializeField] private Transform m_UsedTransform = null;

        #region INITIALIZE
        private void Start()
        {
            WaitManager.Instance.OnWait += Behave;
            GameManager.Instance.onStateChanged += Reset;
            // A restored used state also subscribes to OnEnemyTurn, as Trigger does, so the next
            // enemy turn still clears it.
            if(DataManager.Instance.Data.Patience_Used)
            {
                m_UsedTransform.localScale = Vector3.one;
                TurnManager.Instance.OnEnemyTurn += Reset;
            }
        }

        private void OnDestroy()
        {
            if(WaitManager.Instance)
            {
                WaitManager.Instance.OnWait -= Behave;
            }if(TurnManager.Instance)
            {
                TurnManager.Instance.OnEnemyTurn -= Reset;
            }
            if(GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Reset;
            }
        }

        /// <summary>
        /// This overload handles game state changes and resets at once; the parameterless overload
        /// handles enemy turns and resets after 0.4 seconds.
        /// </summary>
        private void Reset(State state)
        {
            if(state == State.BOARD_PLACEMENT || state == State.SHOP)
            {
                _Reset();
            }
        }
        #endregion


        #region BEHAVIOUR
        private void Behave()
        {
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
            if(TurnManager.Instance)
            {
                TurnManager.Instance.OnEnemyTurn += Reset;
            }
            DataManager.Instance.Data.Patience_Used = true;
            // Stops a running grow or shrink tween so the two don't compete for the scale.
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one, 0.65f);
        }

        private void Reset()
        {
            StartCoroutine(CO_Reset());
        }

        private IEnumerator CO_Reset()
        {
            yield return new WaitForSeconds(0.4f);
            _Reset();
        }

        private void _Reset()
        {
            DataManager.Instance.Data.Patience_Used = false;
            if(TurnManager.Instance)
            {

                // Removing a handler that isn't subscribed has no effect in C#, so a reset from a
                // state change with no pending enemy-turn subscription is harmless here.
                TurnManager.Instance.OnEnemyTurn -= Reset;
            }
            
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.zero, 0.2f);
        }
        #endregion
    }
}
