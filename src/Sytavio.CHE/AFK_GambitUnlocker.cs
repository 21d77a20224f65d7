/*
 * Unlocks a gambit after an unbroken stretch of play in which neither a gambit nor a piece is
 * selected. Update adds frame time to m_Counter and calls Unlock once the threshold is reached.
 * Selecting anything, entering INGAME, or a WaitManager OnWait event sets the count back to zero.
 */
using Sytavio.Core;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class AFK_GambitUnlocker : BaseGambitUnlocker
    {
        /// <summary>
        /// Idle seconds needed; with the default 40, about 40 seconds of counted frames trigger the
        /// unlock.
        /// </summary>
        [SerializeField] private int m_TimeToWaitInSeconds = 40;
        [SerializeField] private float m_Counter;

        protected override void SubscribeToEvent()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait += Reset;
        }

        /// <summary>
        /// Filters state changes so that only the switch into INGAME restarts the count.
        /// </summary>
        private void Reset(State state)
        {
            if (state == State.INGAME)
            {
                Reset();
            }
        }
        protected override void UnSubscribeToEvent()
        {
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
            }

            if (SingletonMonoBehaviour<WaitManager>.Instance)
            {
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait -= Reset;
            }
        }

        private void Update()
        {
            // These three early returns pause the count without clearing it, so time already
            // counted is kept while the tutorial flag is off, chaos mode runs, or the game is
            // outside INGAME.
            if (!DataManager.Instance.Data.TutorialDone_Playtest)
            {
                return;
            }

            if (SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                return;
            }

            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState != State.INGAME)
            {
                return;
            }

            // Any active selection counts as activity, so the idle time starts again from zero.
            if (SingletonMonoBehaviour<SelectionManager>.Instance.CurrentGambit != null)
            {
                Reset();
                return;
            }

            if (SingletonMonoBehaviour<SelectionManager>.Instance.CurrentPiece != null)
            {
                Reset();
                return;
            }

            m_Counter += Time.deltaTime;

            if (m_Counter >= m_TimeToWaitInSeconds)
            {
                Unlock();
            }

        }

        private void Reset()
        {
            m_Counter = 0;
        }

        private void Unlock()
        {
            SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
            // Removing the GameObject stops Update, so UnlockGambit is not called again on later
            // frames.
            Destroy(gameObject);
        }
    }
}
