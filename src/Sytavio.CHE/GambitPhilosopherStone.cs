/*
 * Whenever another gambit is sold, adds a random piece to the stock at this gambit's position,
 * chosen by PieceManager under the "PHILOSOPHER_STONE" key. Trigger then plays the gambit effect
 * 0.1 s later.
 */
namespace Sytavio.CHE
{
    public class GambitPhilosopherStone : BaseGambit
    {
        #region Variables
        private GambitBehaviour m_CurrentGambitBehaviour = null;
        #endregion

        #region Functions
        private void Start()
        {
            m_CurrentGambitBehaviour = GetComponent<GambitBehaviour>();
            Sytavio.Core.SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit += Behave;
        }
        private void OnDestroy()
        {
            if (Sytavio.Core.SingletonMonoBehaviour<SellManager>.Instance)
                Sytavio.Core.SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit -= Behave;
        }
        private void Behave(GambitBehaviour gambit)
        {
            // Selling this gambit itself grants nothing; the comparison uses the GambitBehaviour
            // cached in Start from the same object.
            if (gambit == m_CurrentGambitBehaviour) return;
            // With no room in stock, both the piece and the visual effect are skipped.
            if (!Sytavio.Core.SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()) return;
            Sytavio.Core.SingletonMonoBehaviour<StockManager>.Instance.AddPiece(Sytavio.Core.SingletonMonoBehaviour<PieceManager>.Instance.GetRandomPiece("PHILOSOPHER_STONE"), transform.position, false, false, false, false);
            StartCoroutine(CO_Trigger(0.1f));
        }
        public override void Trigger()
        {
            VisualEffect();
        }
        #endregion
    }
}
