using Sytavio.Core;
using UnityEngine;
namespace Sytavio.CHE
{
    public class GambitCaveOfWander : BaseGambit
    {
        void Start()
        {
            GambitLibrary.Instance.CanHaveLegendary = true;
        }
        void OnDestroy()
        {
            if (GambitLibrary.Instance)
            {
                GambitLibrary.Instance.CanHaveLegendary = false;
            }
        }
        public override void Trigger()
        {
        }
    }
}
