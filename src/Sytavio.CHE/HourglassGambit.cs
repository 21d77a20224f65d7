using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class HourglassGambit : BaseGambit
    {
        [SerializeField] private int m_TurnToWait = 7;
        [SerializeField] private int m_TurnToWaitCounter;
        [SerializeField] private TMP_Text m_TextCounter;
        
        private void Start()
        {
            m_TurnToWaitCounter = SingletonMonoBehaviour<ChessDataManager>.Instance.HourglassCount;
            m_TextCounter.text = m_TurnToWaitCounter.ToString();
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlayerMadeAnActionThatEndsItsTurn += Increment;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SelectionManager>.Instance)
            {
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlayerMadeAnActionThatEndsItsTurn -= Increment;
            }
        }

        private void Increment()
        {
            m_TurnToWaitCounter++;
            if(m_TurnToWaitCounter >= m_TurnToWait)
            {
                m_TurnToWaitCounter = 0;
                Trigger(); 
            }
            else
            {
                m_FeedbackIncrementor.Spawn("+1");
                m_FeedbackIncrementor.IncrementSound(0);
            }

            SingletonMonoBehaviour<ChessDataManager>.Instance.HourglassCount = m_TurnToWaitCounter;
            m_TextCounter.transform.DOKill();
            m_TextCounter.transform.DOPunchScale(Vector3.one, 0.5f);
            m_TextCounter.transform.localRotation = Quaternion.Euler(0, 0, 10);
            m_TextCounter.transform.DORotate(Vector3.zero, 0.5f);
            m_TextCounter.text = m_TurnToWaitCounter.ToString();
        }
        
        public override void Trigger()
        {
            VisualEffect();
            SingletonMonoBehaviour<EnemyManager>.Instance.SkipTurn();
        }
    }
}
