/*
 * Only holds GambitManager.EmpressActivated true while the object lives, clearing it in OnDestroy;
 * Trigger does nothing.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class Gambit_Empress : BaseGambit
    {
        private void Start()
        {
            GambitManager.Instance.EmpressActivated = true;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.EmpressActivated = false;
            }
        }

        public override void Trigger()
        {
        }
    }
}
