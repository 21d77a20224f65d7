/*
 * Counts each skip reported by the EnemyManager in DataManager.Instance.Data.Squire_Unlock and
 * unlocks the gambit once the total reaches m_TurnToSkip (default 50). This class never resets the
 * counter, so skips add up across games.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class Squire_GambitUnlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_TurnToSkip = 50;

		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<EnemyManager>.Instance)
			{
				SingletonMonoBehaviour<EnemyManager>.Instance.OnSkip -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock()
		{
			DataManager.Instance.Data.Squire_Unlock++;

			if (DataManager.Instance.Data.Squire_Unlock >= m_TurnToSkip)
			{
				Unlock();
				return;
			}
		}
	}
}
