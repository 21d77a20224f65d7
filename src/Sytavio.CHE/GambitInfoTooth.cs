/*
 * Prices the tooth gambit from the saved BossToothCoin amount instead of SellManager's sell price.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class GambitInfoTooth : GambitInfo
    {
        protected override string GetPrice()
        {
            return LocalizationManager.Instance.RewriteDescription("<color=*>$" + DataManager.Instance.Data.BossToothCoin.ToString());
        }
    }
}
