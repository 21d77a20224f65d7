/*
 * Marks a dice gambit as used once per round: it is armed at board placement and spent when the
 * shop opens straight after a win. Start restores the used state from
 * ChessDataManager.DiceGambit_Used, sets GambitManager.DiceGambit while the object lives, and
 * subscribes to state changes and gambit sales; OnDestroy undoes each of these. The used state
 * shows as m_UsedTransform scaled to one and is hidden by scaling it to zero.
 */
using UnityEngine;
using Sytavio.Core;
using System.Runtime;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class Gambit_Dice : BaseGambit
    {
        [SerializeField] bool m_Used;
        /// <summary>
        /// Marker whose scale shows the used state: Vector3.one when spent, Vector3.zero when
        /// available.
        /// </summary>
        [SerializeField] Transform m_UsedTransform;

        private void Start()
        {
            GambitManager.Instance.DiceGambit = true;
            m_Used = ChessDataManager.Instance.DiceGambit_Used;
            // If the gambit is created while in the shop, wheel game, pachinko or gachapon, it
            // starts out spent until the next board placement.
            if (GameManager.Instance.CurrentState == Core.State.SHOP || GameManager.Instance.CurrentState == Core.State.WHEEL_GAME || GameManager.Instance.CurrentState == Core.State.PACHINKO || GameManager.Instance.CurrentState == Core.State.GACHAPON)
            {
                m_Used = true;
            }
            GambitManager.Instance.OnRerollGambitAppear?.Invoke();

            GameManager.Instance.onStateChanged += Behave;
            SellManager.Instance.OnSellGambit += ResetSave;
            if (m_Used)
            {
                m_UsedTransform.localScale = Vector3.one;
            }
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
            // A new round clears both the saved flag and the local one; DOKill stops a running
            // show tween so it cannot undo the hide.
            if (state == State.BOARD_PLACEMENT)
            {
                ChessDataManager.Instance.DiceGambit_Used = false;
                m_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero, 0.3f);
            }
            // Only the WIN to SHOP transition spends it; entering the shop from any other state
            // leaves it alone.
            if (state == State.SHOP && GameManager.Instance.PreviousState == State.WIN)
            {
                Trigger();
            }
        }
        private void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellGambit -= ResetSave;
            }
            if (GambitManager.Instance)
            {
                GambitManager.Instance.DiceGambit = false;
            }
        }
        private void ResetSave(GambitBehaviour gambit)
        {
            if (gambit == GetComponent<GambitBehaviour>())
            {
                ChessDataManager.Instance.DiceGambit_Used = false;
            }
        }

        public override void Trigger()
        {
            m_Used = true;
            m_UsedTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            VisualEffect();
        }
    }
}
