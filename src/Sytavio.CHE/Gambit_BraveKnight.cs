/*
 * Sets GambitManager's BraveKnight flag while this gambit exists and clears it in OnDestroy.
 * Trigger does nothing.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_BraveKnight : BaseGambit
    {
        private void Start()
        {
            GambitManager.Instance.BraveKnight = true;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.BraveKnight = false;
            }
        }

        public override void Trigger()
        {
            
        }
    }
}
