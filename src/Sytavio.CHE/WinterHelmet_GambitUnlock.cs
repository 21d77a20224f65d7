/*
 * Unlocks the gambit when the PromotionManager's PromotePlayerPiece event reports a piece whose
 * modifier is phantom. Promotions of other pieces do nothing, and no count is kept.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class WinterHelmet_GambitUnlock : BaseGambitUnlocker
	{
		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<PromotionManager>.Instance.PromotePlayerPiece += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<PromotionManager>.Instance)
			{
				SingletonMonoBehaviour<PromotionManager>.Instance.PromotePlayerPiece -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock(BasePieceBehaviour piece)
		{
			if (!piece.Modifier.IsPhantom)
				return;

			Unlock();
		}
	}
}
