/*
 * Plays a coin-reward animation: up to 20 pooled text objects pop out around a spawn point, change
 * colour, then fly to a fixed target. Each coin is returned to the pool when its own flight ends,
 * and the UI coin count is raised then. For each coin, SpawnMoney starts the tweens and a
 * coroutine whose wait equals that coin's total animation time.
 */
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Sytavio.CHE
{
    public class MoneyAnimationManager : SingletonMonoBehaviour<MoneyAnimationManager>
    {
        [SerializeField] private Module.Pooling.ObjectPool m_MoneyPool   = null;

        [SerializeField] private Color             m_HighlighColor = Color.white;
        [SerializeField] private Color             m_DefaultColor  = Color.red;
        [SerializeField] private Transform         m_PlaceToReach  = null;

        /// <summary>
        /// Spawns nothing when amount is zero or negative. When amount is 20 or more, it is capped
        /// at 20, and only the last coin passes true to IncreaseTextCoin.
        /// </summary>
        public void SpawnMoney(Transform placeToSpawn, int amount)
        {
            bool isSpawn21Coins = false;

            if (amount >= 20)
            {
                isSpawn21Coins = true; 
                amount = 20;
            }

            for (int i = 0; i < amount; i++)
            {
                GameObject moneyObject = m_MoneyPool.PoolTake();
                moneyObject.transform.position = placeToSpawn.position;

                
                TMP_Text moneyText = moneyObject.GetComponent<TMP_Text>();
                moneyText.color = m_HighlighColor;
                // Random offset inside a circle of radius 1/1.3, about 0.77 units.
                Vector3 randomPos = Random.insideUnitCircle / 1.3f;

                float duration = Random.Range(0.3f, .6f);

                moneyObject.transform.DOScale(Vector3.one * Random.Range(1f, 1.4f), .2f).SetEase(Ease.OutBack);
                moneyObject.transform.DOMove(placeToSpawn.position + randomPos, duration).SetEase(Ease.OutBack);
                // The fade from highlight to default colour starts 0.1 s before the burst move
                // ends.
                moneyText.DOColor(m_DefaultColor, .2f).SetDelay(duration - .1f);

                float durationToHome = Random.Range(0.6f, 1f);
                moneyObject.transform.DOScale(Vector3.one, .2f).SetDelay(duration + .2f + Random.Range(0f, .2f)).SetEase(Ease.InBack);
                // Homing starts 0.2 s after the burst. With duration 0.4 and durationToHome 0.8,
                // homing runs from 0.6 s to 1.4 s.
                moneyObject.transform.DOFollow(m_PlaceToReach, durationToHome).SetDelay(duration + .2f);

                // The wait is burst time + 0.2 + homing time, so the coin goes back to the pool
                // only as its follow tween finishes.
                StartCoroutine(CO_IncreaseUICoin(moneyObject, duration + .2f + durationToHome, i == amount-1 && isSpawn21Coins));
            }
        }

        private IEnumerator CO_IncreaseUICoin(GameObject money, float delay, bool setCorrectValue)
        {
            yield return new WaitForSeconds(delay);
            m_MoneyPool.PoolReturn(money);
            ChessDataManager.Instance.IncreaseTextCoin(setCorrectValue);
        }
    }
}
