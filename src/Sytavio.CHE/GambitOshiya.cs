/*
 * Sets GambitManager's OshiyaGambit flag and raises OnOshiyaGambitAppear when this gambit starts.
 * It clears the flag and raises OnSellOshiyaGambit when destroyed, if the manager still exists;
 * Trigger does nothing.
 */
namespace Sytavio.CHE
{
    public class GambitOshiya : BaseGambit
    {
        private void Start()
        {
            Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.OshiyaGambit = true;
            Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.OnOshiyaGambitAppear?.Invoke();
        }

        private void OnDestroy()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance)
            {
                Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.OshiyaGambit = false;
                Sytavio.Core.SingletonMonoBehaviour<GambitManager>.Instance.OnSellOshiyaGambit?.Invoke();
            }
        }
        public override void Trigger()
        {
        }
    }
}
