using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitCollector : BaseGambit
    {
        [SerializeField] int m_SellValueIncrement = 3;
        [SerializeField] int m_SellValue;
        public int SellValue
        {
            get => m_SellValue;
            set => m_SellValue = value;
        }
        void Start()
        {
            GameManager.Instance.onStateChanged += Behave;
            m_SellValue = ChessDataManager.Instance.CollectorCount;
        }
        void OnDestroy()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
        }
        void Behave(State state)
        {
            if (GameManager.Instance.PreviousState == State.PAUSE)
            {
                return;
            }
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
            {
                return;
            }
            if (state == State.WIN || state == State.RESULT)
            {
                SellValue += m_SellValueIncrement;
                DataManager.Instance.Data.CollectorCount = SellValue;
                ChessDataManager.Instance.CollectorCount = SellValue;
                VisualEffect();
                m_FeedbackIncrementor.Spawn("+ $" + m_SellValueIncrement);
                m_FeedbackIncrementor.IncrementSound();
            }
        }
        public override void Trigger()
        {
        }
    }
}
