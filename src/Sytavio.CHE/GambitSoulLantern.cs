/*
 * While present, sets SellManager.SellPhantomForPrice and plays the gambit effect each time a
 * phantom piece is sold. This class only sets the flag and shows the effect.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// Selling phantom piece will earn you the buying price of the piece.
    /// </summary>
    public class GambitSoulLantern : BaseGambit
    {

        private void Start()
        {
            SellManager.Instance.SellPhantomForPrice = true;
            SellManager.Instance.OnSellPiece += Sell;
        }

        private void Sell(BasePieceBehaviour piece)
        {
            // Sales of pieces that are not phantoms are ignored.
            if (!piece.Modifier.IsPhantom)
            {
                return;
            }

            Trigger();
        }

        private void OnDestroy()
        {
            if (SellManager.Instance)
            {
                SellManager.Instance.OnSellPiece -= Sell;
                // The flag is cleared along with the unsubscribe, so it does not stay set after
                // the gambit is gone.
                SellManager.Instance.SellPhantomForPrice = false;
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
