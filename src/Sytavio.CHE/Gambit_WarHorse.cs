using System.Collections;
using Sytavio.Core;
using Sytavio.Module;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_WarHorse : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer += Behave;
            SingletonMonoBehaviour<GambitManager>.Instance.WarHorseEnabled = true;
        }
        
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer -= Behave;
            }

            if (SingletonMonoBehaviour<GambitManager>.Instance)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.WarHorseEnabled = false;
            }
        }
        
        private void Behave(PieceType pieceType)
        {
            if (pieceType == PieceType.KNIGHT || SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated)
            {
                StartCoroutine(CO_Effect());
            }
        }

        private IEnumerator CO_Effect()
        {
            yield return new WaitForSeconds(0.2f);
            Trigger();
        }

        public override void Trigger()
        {
           VisualEffect();
        }
    }
}
