/*
 * Unlocks the gambit the first time a piece is placed on the board during play onto a tile whose
 * IsProtection flag is set. Placements onto other tiles are ignored, and nothing is counted.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class SuperHeroLanding_GambitUnlock : BaseGambitUnlocker
	{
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
			if (!tile.IsProtection)
				return;

			Unlock();
		}
	}
}
