/*
 * Sets MinirookActivated on the gambit manager and plays the gambit's MinirookDeny animation
 * whenever OnMiniRookDeny fires. Gambit_Poacher reads that flag and raises the event instead of
 * running its own effect. Trigger is empty, so the gambit acts only through the flag and the
 * event.
 */
using UnityEngine;
using DG.Tweening;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class Gambit_Minirook : BaseGambit
    {
        #region INITIALIZE
        private void Start()
        {
            GambitManager.Instance.MinirookActivated = true;
            GambitManager.Instance.OnMiniRookDeny += AnimationMinirook;
        }

        private void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.OnMiniRookDeny -= AnimationMinirook;
                GambitManager.Instance.MinirookActivated = false;
            }
        }

        private void AnimationMinirook()
        {
            m_Gambit.MinirookDeny();
        }

        #endregion


        #region BEHAVIOUR

        public override void Trigger()
        {

        }
        #endregion
    }
}
