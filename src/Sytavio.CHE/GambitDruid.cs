using Sytavio.Core;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitDruid : BaseGambit
    {
        void Start()
        {
            GambitManager.Instance.DruidEnable = true;
            GambitManager.Instance.OnDruidEnable += Trigger;
        }
        void OnDestroy()
        {
            if (GambitManager.Instance)
            {
                GambitManager.Instance.OnDruidEnable -= Trigger;
                GambitManager.Instance.DruidEnable = false;
            }
        }
        public override void Trigger()
        {
            VisualEffect();
        }
    }
}
