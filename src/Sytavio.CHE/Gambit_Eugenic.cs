/*
 * While alive, holds GambitManager.EugenicGambit true and plays its visual effect each time
 * GambitManager raises OnUpdateEugenicGambitFocus; the Gambit_Focus argument is ignored, and
 * OnDestroy clears the flag and the subscription.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Eugenic : BaseGambit
    {
        private void Start()
        {
            GambitManager.Instance.EugenicGambit = true;
            GambitManager.Instance.OnUpdateEugenicGambitFocus += Behave;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.EugenicGambit = false;
                GambitManager.Instance.OnUpdateEugenicGambitFocus -= Behave;
            }
        }

        private void Behave(Gambit_Focus gambitFocus)
        {
            Trigger();
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
