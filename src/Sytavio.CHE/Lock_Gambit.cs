using System;
using Sytavio.Core;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Lock_Gambit : BaseGambit
    {
        private int m_Counter = 3;
        [SerializeField] private GambitIndex m_GambitIndex;
        [SerializeField] private TMP_Text m_Text;

        private void Start()
        {
            switch (m_GambitIndex)
            {
                case GambitIndex.FIRST:
                    m_Counter = DataManager.Instance.Data.StrainLock_1;
                    break;
                case GambitIndex.SECOND:
                    m_Counter = DataManager.Instance.Data.StrainLock_2;
                    break;
                case GambitIndex.THIRD:
                    m_Counter = DataManager.Instance.Data.StrainLock_3;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnIncreasePieceLimit += Trigger ;
            m_Text.text = m_Counter.ToString();
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<ChessDataManager>.Instance)
            {
                SingletonMonoBehaviour<ChessDataManager>.Instance.OnIncreasePieceLimit -= Trigger;
            }
        }
        
        protected void _VisualEffect()
        {
            m_Gambit.HighlightEffect();
            SingletonMonoBehaviour<GambitManager>.Instance.PlayLockActivationSound();
        }
        
        public override void Trigger()
        {
            _VisualEffect();
            m_Counter--;
            switch (m_GambitIndex)
            {
                case GambitIndex.FIRST:
                    DataManager.Instance.Data.StrainLock_1 = m_Counter;
                    break;
                case GambitIndex.SECOND:
                    DataManager.Instance.Data.StrainLock_2 = m_Counter;
                    break;
                case GambitIndex.THIRD:
                    DataManager.Instance.Data.StrainLock_3 = m_Counter;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            m_Text.text = m_Counter.ToString();
            if (m_Counter <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
