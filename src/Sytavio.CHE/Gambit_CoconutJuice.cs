/*
 * Tells WaitManager that the coconut juice effect is active for as long as this gambit exists, and
 * switches it off on destroy; Trigger only plays the gambit effect.
 */
using DG.Tweening;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_CoconutJuice : BaseGambit
    {
        private void Start()
        {
            WaitManager.Instance.CoconutJuiceGambitActivated();
        }

        private void OnDestroy()
        {
            if (WaitManager.Instance) WaitManager.Instance.CoconutJuiceDisabled();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
