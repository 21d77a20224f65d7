/*
 * Sets LuckyCoinActivated on the gambit manager while this gambit exists, and plays the gambit's
 * visual effect whenever the manager raises OnLuckyCoin. On destroy it removes the handler and
 * clears the flag, but only if the manager still exists.
 */
using UnityEngine;
using Sytavio.Core;
using DG.Tweening;
using TMPro;

namespace Sytavio.CHE
{
    public class Gambit_LuckyCoin : BaseGambit
    {
        #region INITIALIZE
        private void Start()
        {
            GambitManager.Instance.LuckyCoinActivated = true;
            GambitManager.Instance.OnLuckyCoin += Trigger;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.OnLuckyCoin -= Trigger;
                GambitManager.Instance.LuckyCoinActivated = false;
            }
        }
        #endregion

        #region BEHAVIOUR

        public override void Trigger()
        {
            VisualEffect();
        }
        #endregion
    }
}
