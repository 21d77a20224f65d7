/*
 * Pays m_CoinPerSkip coins each time EnemyManager raises OnSkip, with the sell sound, a money
 * animation from this object's position and the gambit highlight; Behave forwards straight to
 * Trigger, so every skip pays.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Bullet_Gambit : BaseGambit
    {
        [SerializeField] private int m_CoinPerSkip = 1;

        private void Start()
        {
            EnemyManager.Instance.OnSkip += Behave;
        }

        private void OnDestroy()
        {
            if(EnemyManager.Instance)
                EnemyManager.Instance.OnSkip -= Behave;
        }

        private void Behave()
        {
            Trigger();
        }

        public override void Trigger()
        {
            AudioManager.Play(AudioEvents.Sell);
            MoneyAnimationManager.Instance.SpawnMoney(transform, m_CoinPerSkip);
            ChessDataManager.Instance.IncreaseCoin(m_CoinPerSkip);
            VisualEffect();
        }
    }
}
