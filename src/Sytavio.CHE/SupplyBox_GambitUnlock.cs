/*
 * Counts in-game placements onto tiles whose IsModified() returns true in
 * DataManager.Instance.Data.SupplyBox_Unlock, and unlocks the gambit once the count reaches
 * m_LandingOnModifierTileToPerform.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class SupplyBox_GambitUnlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_LandingOnModifierTileToPerform = 5;

		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<SelectionManager>.Instance)
			{
				SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock(BasePieceBehaviour _, TileBehaviour tile)
		{
			if (!tile.IsModified())
			{
				return;
			}

			// This class never resets the counter, so qualifying landings add up over any number
			// of games.
			DataManager.Instance.Data.SupplyBox_Unlock++;

			if (DataManager.Instance.Data.SupplyBox_Unlock < m_LandingOnModifierTileToPerform)
			{
				return;
			}

			Unlock();
		}
	}
}
