/*
 * Keeps GambitManager.AnarchistEnable true while this object exists; Trigger is empty, so the
 * gambit acts only through that flag.
 */
using UnityEngine;
using Sytavio.Core;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    public class GambitAnarchist : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable = true;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GambitManager>.Instance)
            {
                SingletonMonoBehaviour<GambitManager>.Instance.AnarchistEnable = false;
            }
        }

        public override void Trigger()
        {
        }
    }
}
