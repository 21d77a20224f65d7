/*
 * Pays m_MoneyToEarn coins (5 by default) when the game reaches WIN while DataManager's RoundCount
 * is at most m_TurnToWait (7 by default). A text counter shows the round count, and Start and
 * Increment show X once the clamped count reaches m_TurnToWait. Increment runs on every
 * turn-ending action and, below the limit, plays the +1 feedback and a punch and tilt on the
 * counter.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;
using Sytavio.Core;


namespace Sytavio.CHE{
    public class SavageMatGambit : BaseGambit
    {
        [SerializeField] private int m_TurnToWait = 7;
        [SerializeField] private TMP_Text m_TextCounter;
        [SerializeField] private int m_MoneyToEarn = 5;

        void Start()
        {
            // A negative count is treated as 0 for the limit test.
            int count= DataManager.Instance.Data.RoundCount;
            if (count < 0)
            {
                count = 0;
            }

            if (count >= m_TurnToWait)
            {
                m_TextCounter.text = "X";
            }
            else
            {
                m_TextCounter.text = DataManager.Instance.Data.RoundCount.ToString();
            }

            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlayerMadeAnActionThatEndsItsTurn += Increment;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        void OnDestroy()
        {
            if(SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlayerMadeAnActionThatEndsItsTurn -= Increment;
            }

            if(SingletonMonoBehaviour<GameManager>.Instance)
            {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
        }

        void Behave(State state)
        {
            if (state == State.BOARD_PLACEMENT)
            {
                m_TextCounter.text = DataManager.Instance.Data.RoundCount.ToString();
            }
            // For example, with RoundCount 6 or 7 a win pays, and with 8 it does not.
            if (state == State.WIN && DataManager.Instance.Data.RoundCount <= m_TurnToWait)
            { 
                Trigger();
            }
        }

        void Increment()
        {
            // Reads RoundCount from DataManager rather than adding to it, so the shown number is
            // the stored count.
            int count = DataManager.Instance.Data.RoundCount;
            if (count < 0)
            {
                count = 0;
            }

            if (count >= m_TurnToWait)
            {
                m_TextCounter.text = "X";
                return;
            }

            m_FeedbackIncrementor.Spawn("+1");
            m_FeedbackIncrementor.IncrementSound();

            m_TextCounter.transform.DOKill();
            m_TextCounter.transform.DOPunchScale(Vector3.one, .5f, 1, 1);
            // Tilts the counter 10 degrees and rotates it back upright over 0.5 s.
            m_TextCounter.transform.localRotation = Quaternion.Euler(0, 0, 10);
            m_TextCounter.transform.DORotate(Vector3.zero, .5f);

            m_TextCounter.text = count.ToString();
        }

        public override void Trigger()
        {
            VisualEffect();
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(m_MoneyToEarn);
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform,m_MoneyToEarn);
        }
    }
}
