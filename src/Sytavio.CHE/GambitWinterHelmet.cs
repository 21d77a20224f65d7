/*
 * After each promotion or skipped promotion, clears the phantom state from every white piece and
 * every phantom in the stock places. OnPromote goes through Behave, and the skip event goes
 * straight to Effect. Both start the base CO_Trigger coroutine with 0.2 seconds.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitWinterHelmet : BaseGambit
    {
        #region UNITY API
        
        private void Start()
        {
            PromotionManager.Instance.OnPromote += Behave;
            PromotionManager.Instance.OnSkipPromotionForRythm += Effect;
        }

        private void OnDestroy()
        {
            if (PromotionManager.Instance)
            {
                PromotionManager.Instance.OnPromote -= Behave;
                PromotionManager.Instance.OnSkipPromotionForRythm -= Effect;
            }
        }

        private void Behave()
        {
            Effect();
        }

        private void Effect()
        {
            StartCoroutine(CO_Trigger(0.2f));
        }

        #endregion

        public override void Trigger()
        {
            // The gambit's own effect plays only if at least one phantom was reset.
            var somethingChanged = false;
            foreach (var piece in PieceManager.Instance.GetWhitePieces())
            {
                if (piece.Modifier.IsPhantom)
                {
                    piece.VisualEffect.WinterHelmetEffect();
                    piece.Modifier.ResetPhantom();
                    somethingChanged = true;
                }
            }
			// Stock places are scanned separately from GetWhitePieces, and empty places are
			// skipped.
			foreach (var tile in StockManager.Instance.Places)
			{
				if (tile.Piece == null)
					continue;
				if (!tile.Piece.Modifier.IsPhantom)
					continue;
				tile.Piece.VisualEffect.WinterHelmetEffect();
				tile.Piece.Modifier.ResetPhantom();
				somethingChanged = true;
			}
			if (somethingChanged)
			{
				VisualEffect();
			}
        }
    }
}
