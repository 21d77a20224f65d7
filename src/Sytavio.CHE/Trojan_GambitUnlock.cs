/*
 * Unlocks the gambit when the GameManager enters board placement while the current wave is exactly
 * 15. Any other state change, or board placement at any other wave, is ignored.
 */
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class Trojan_GambitUnlock : BaseGambitUnlocker
	{
		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<GameManager>.Instance)
			{
				SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock(State state)
		{
			if (state != State.BOARD_PLACEMENT)
			{
				return;
			}

			if (SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave != 15)
				return;

			Unlock();
		}
	}
}
