using UnityEngine;
using Sytavio.Core;
using Febucci.Attributes;

namespace Sytavio.CHE
{
    public class GambitCEO : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<PromotionManager>.Instance.CEOGambitActivated = true;
            SingletonMonoBehaviour<PromotionManager>.Instance.OnCEOGambitAppear?.Invoke();
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.CEOGambitActivated = false;
                SingletonMonoBehaviour<PromotionManager>.Instance.OnSellCEOGambit?.Invoke();
            }
        }

        private void Behave(BasePieceBehaviour piece)
        {
            piece.GetComponent<PieceVisualEffect>().CEOEffect();
            VisualEffect();
        }

        public override void Trigger()
        {
        }
    }
}
