/*
 * Shows a collector gambit's price as SellManager's sell price plus the GambitCollector's
 * SellValue.
 */
namespace Sytavio.CHE
{
    public class GambitInfoCollector : GambitInfo
    {
        private GambitCollector m_GambitCollector;

        protected override string GetPrice()
        {
            // Fetched once, on the first price request, from the gambit's GameObject; for example,
            // a sell price of 5 plus a SellValue of 3 displays 8.
            if (m_GambitCollector == null)
            {
                m_GambitCollector = m_Gambit.GetComponent<GambitCollector>();
            }

            int valueToAdd = m_GambitCollector.SellValue;

            return LocalizationManager.Instance.RewriteDescription("<color=*>$" + (SellManager.Instance.GetSellPriceGambit(m_Gambit.Info) + valueToAdd).ToString());
        }
    }
}
