using UnityEngine;
using Sytavio.Core;
using Sytavio.CHE;

namespace Sytavio.CHE
{
    public class GambitBossTooth : BaseGambit
    {
        [SerializeField] private int m_IncreaseCoin = 10;

        private void Start()
        {
            SingletonMonoBehaviour<BossManager>.Instance.onWinComputer += Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinGeisha += Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinMask += Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinPhantom += Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinClock += Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinFish += Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinDeer += Trigger;
        }

        private void OnDestroy()
        {
            if (!SingletonMonoBehaviour<BossManager>.Instance)
            {
                return;
            }
            SingletonMonoBehaviour<BossManager>.Instance.onWinComputer -= Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinGeisha -= Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinMask -= Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinPhantom -= Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinClock -= Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinFish -= Trigger;
            SingletonMonoBehaviour<BossManager>.Instance.onWinDeer -= Trigger;
        }

        public override void Trigger()
        {
            VisualEffect();
            DataManager.Instance.Data.BossToothCoin += m_IncreaseCoin;
            m_FeedbackIncrementor.Spawn("+ $" + m_IncreaseCoin.ToString());
            m_FeedbackIncrementor.IncrementSound();
        }
    }
}
