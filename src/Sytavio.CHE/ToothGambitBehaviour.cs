/*
 * Sells this gambit for a fixed payout read from save data (BossToothCoin) instead of
 * SellManager's price, and refuses the sale in chaos mode. A sale spawns the money animation,
 * credits the coins, raises OnSellGambit and destroys the gambit, without calling base.Sell.
 */
using Sytavio.Core;
using Sytavio.Module.Audio;
using System;
using UnityEngine;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class ToothGambitBehaviour : GambitBehaviour
    {
        public override void Sell()
        {
            if(SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                AudioManager.Play(AudioEvents.Cancel, false, UnityEngine.Random.Range(0.9f, 1.1f));
                PS_Chaos_Nope.Play();
            }
            else
            {
                AudioManager.Play(AudioEvents.Sell, false, UnityEngine.Random.Range(0.9f, 1.1f));
                int price = DataManager.Instance.Data.BossToothCoin;
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, price);
                SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(price);

                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit?.Invoke(this);

                Destroy(gameObject);
            }
        }
    }
}
