/*
 * While this gambit exists, SellManager.CardShop is true: Start sets it and fires
 * OnCardShopAppear, and OnDestroy clears it and fires OnCardShopSold. Trigger does nothing, so the
 * whole effect lives in that flag.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_ShopCard : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<SellManager>.Instance.CardShop = true;
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopAppear?.Invoke();
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SellManager>.Instance)
            {
                SingletonMonoBehaviour<SellManager>.Instance.CardShop = false;
                SingletonMonoBehaviour<SellManager>.Instance.OnCardShopSold?.Invoke();
            }
        }

        public override void Trigger()
        {
            
        }
    }
}
