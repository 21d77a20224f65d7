/*
 * Counts in-game placements onto tiles whose IsModified() returns true in
 * DataManager.Instance.Data.Trampoline_Unlock and unlocks the gambit once the count reaches
 * m_LandingToPerform. The counter is zeroed when the state changes from BOARD_PLACEMENT to INGAME,
 * so only landings since the latest such transition count.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class Trampoline_GambitUnlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_LandingToPerform = 5;

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += CheckIfUnlock;
			SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Reset;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<SelectionManager>.Instance)
			{
				SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= CheckIfUnlock;
			}

			if (SingletonMonoBehaviour<GameManager>.Instance)
			{
				SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Reset;
			}
		}

		private void Reset(State state)
		{
			// Entering INGAME from any other state leaves the counter as it is.
			if (state == State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT)
			{
				DataManager.Instance.Data.Trampoline_Unlock = 0;
			}
		}

		private void CheckIfUnlock(BasePieceBehaviour _, TileBehaviour tile)
		{
			// A landing on an unmodified tile neither counts nor resets progress.
			if (!tile.IsModified())
			{
				return;
			}

			DataManager.Instance.Data.Trampoline_Unlock++;

			if (DataManager.Instance.Data.Trampoline_Unlock < m_LandingToPerform)
			{
				return;
			}

			Unlock();
		}
	}
}
