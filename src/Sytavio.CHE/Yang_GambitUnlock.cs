/*
 * Unlocks the gambit when the BossManager raises onWinMask while the stored BossMaskColor is
 * WHITE. Any other mask colour returns without unlocking.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class Yang_GambitUnlock : BaseGambitUnlocker
	{
		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<BossManager>.Instance.onWinMask += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<BossManager>.Instance)
			{
				SingletonMonoBehaviour<BossManager>.Instance.onWinMask -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock()
		{
			if (DataManager.Instance.Data.BossMaskColor != MASK_COLOR.WHITE)
			{
				return;
			}

			Unlock();
		}
	}
}
