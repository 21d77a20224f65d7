/*
 * Sets the JumpGambit flag on GambitManager while this gambit exists and clears it on destroy. It
 * is one shared bool, so destroying any copy clears it.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Jump : BaseGambit
    {

        // Start is called before the first frame update
        void Start()
        {
            GambitManager.Instance.JumpGambit = true;
        }

        void OnDestroy()
        {
            if (GambitManager.Instance != null)
            {
                GambitManager.Instance.JumpGambit = false;
            }
        }

        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
