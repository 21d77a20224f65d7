using Sytavio.Audio;
using Sytavio.CHE;
using Sytavio.Core;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class CollectorGambitBehaviour : GambitBehaviour
    {
        #region PRIVATE_FIELDS

        [SerializeField]
        private GambitCollector m_CollectorGambit;
        #endregion
        
        #region METHODS
        
        /// <summary>
        /// This override repeats the sale steps itself instead of calling base.Sell.
        /// </summary>
        public override void Sell()
        {
            if (SingletonMonoBehaviour<ChaosModeManager>.Instance.ChaosModeActive)
            {
                AudioManager.Play(AudioEvents.Cancel, pitch:UnityEngine.Random.Range(0.9f, 1.1f)); 
                PS_Chaos_Nope.Play();
                return;
            }
            AudioManager.Play(AudioEvents.Sell, pitch:UnityEngine.Random.Range(0.9f, 1.1f));
            // The collector's accumulated SellValue is added on top of the normal gambit price,
            // e.g. base 4 plus SellValue 6 pays 10 coins.
            int price = SingletonMonoBehaviour<SellManager>.Instance.GetSellPriceGambit(Info) + m_CollectorGambit.SellValue;
            SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform, price);
            SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(price);
            // Selling cashes in the collection, so the count restarts from zero.
            SingletonMonoBehaviour<ChessDataManager>.Instance.CollectorCount = 0;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit?.Invoke(this);
            Destroy(gameObject);
        }
        #endregion
    }
}
