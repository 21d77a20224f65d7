/*
 * Each time ChanceManager raises OnChance, pays m_CoinToWin coins (3 by default) with a money
 * animation from the gambit, passing 0.3 to the base CO_Trigger instead of calling Trigger
 * directly.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_GoldenClover : BaseGambit
    {
        [SerializeField] int m_CoinToWin = 3;

        private void Start()
        {
            ChanceManager.Instance.OnChance += Behave;
        }

        private void OnDestroy()
        {
            if (ChanceManager.Instance)
            {
                ChanceManager.Instance.OnChance -= Behave;
            }
        }

        private void Behave()
        {
            StartCoroutine(CO_Trigger(0.3f));
        }

        public override void Trigger()
        {
            VisualEffect();
            MoneyAnimationManager.Instance.SpawnMoney(transform, m_CoinToWin);
            ChessDataManager.Instance.IncreaseCoin(m_CoinToWin);
        }
    }
}
