/*
 * Sets GambitManager's BaronActivated flag while this gambit exists and clears it in OnDestroy.
 * Trigger does nothing.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Baron : BaseGambit
    {
        private void Start()
        {
            GambitManager.Instance.BaronActivated = true;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.BaronActivated = false;
            }
        }

        public override void Trigger()
        {
            
        }
    }
}
