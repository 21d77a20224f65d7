/*
 * Counts player promotions to knight in DataManager.Instance.Data.WarHorse_Unlock and unlocks the
 * gambit once the count reaches m_PromotionOntoKnightToPerform.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class WarHorse_GambitUnlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_PromotionOntoKnightToPerform = 10;

		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<PromotionManager>.Instance)
			{
				SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock(PieceType pieceType)
		{
			// Promotions to any other type return before the counter changes. With the default of
			// 10, the tenth knight promotion unlocks.
			if (pieceType != PieceType.KNIGHT)
			{
				return;
			}

			DataManager.Instance.Data.WarHorse_Unlock++;

			if (DataManager.Instance.Data.WarHorse_Unlock < m_PromotionOntoKnightToPerform)
			{
				return;
			}

			Unlock();
		}
	}
}
