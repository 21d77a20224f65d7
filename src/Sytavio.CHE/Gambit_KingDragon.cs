/*
 * Keeps the KingDragonGambit flag on GambitManager on for as long as this gambit exists. Trigger
 * does nothing, so the effect lives wherever that flag is read.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_KingDragon : BaseGambit
    {

        // Start is called before the first frame update
        void Start()
        {
            GambitManager.Instance.KingDragonGambit = true;
        }

        void OnDestroy()
        {
            if (GambitManager.Instance != null)
            {
                GambitManager.Instance.KingDragonGambit = false;
            }
        }

        public override void Trigger()
        {
        }
    }
}
