/*
 * Holds GambitManager's PriestGambit flag true from Start until this gambit is destroyed, when the
 * flag is cleared if the manager still exists; Trigger does nothing.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GambitPriest : BaseGambit
    {
        #region Functions
        private void Start()
        {
            SingletonMonoBehaviour<GambitManager>.Instance.PriestGambit = true;
        }
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GambitManager>.Instance)
                SingletonMonoBehaviour<GambitManager>.Instance.PriestGambit = false;
        }
        private void Behave()
        {
        }
        public override void Trigger()
        {
        }
        #endregion
    }
}
