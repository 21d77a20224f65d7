/*
 * Only sets PegasusActivated on the gambit manager while this gambit exists. Gambit_Rear reads
 * that flag to also pay out for promoted pieces. Trigger is empty.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Pegasus : BaseGambit
    {
        #region INITIALIZE

        private void Start()
        {
            GambitManager.Instance.PegasusActivated = true;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.PegasusActivated = false;
            }
        }

        #endregion

        #region BEHAVIOUR

        public override void Trigger()
        {

        }

        #endregion
    }
}
