/*
 * Unlocks the gambit when the SellManager reports that a piece whose modifier is phantom was sold.
 * Selling any other piece does nothing, and no count is kept.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class SoulLantern_GambitUnlock : BaseGambitUnlocker
	{
		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<SellManager>.Instance)
			{
				SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece -= CheckIfUnlock;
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
