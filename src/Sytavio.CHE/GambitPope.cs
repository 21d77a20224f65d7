/*
 * Holds GambitManager's PopeEnable flag true while this gambit exists; other gambits read it to
 * let bishops act in place of queens. Trigger does nothing.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GambitPope : BaseGambit
    {
        private void Start()
        {
            SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable = true;
        }
        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<GambitManager>.Instance)
                SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable = false;
        }
        public override void Trigger()
        {
        }
    }
}
