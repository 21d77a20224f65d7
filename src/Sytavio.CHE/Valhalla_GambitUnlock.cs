/*
 * Counts CrumbleManager fall events where the fallen tile still holds a white piece, keeping the
 * tally in DataManager.Instance.Data.Valhalla_Unlock, and unlocks the gambit once the tally
 * reaches m_PieceToLoseOnFall.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class Valhalla_GambitUnlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_PieceToLoseOnFall = 30;

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<CrumbleManager>.Instance.OnFall += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<CrumbleManager>.Instance)
			{
				SingletonMonoBehaviour<CrumbleManager>.Instance.OnFall -= CheckIfUnlock;
			}
		}

		private void CheckIfUnlock(TileBehaviour tile)
		{
			// Empty tiles and non-white pieces are skipped without counting.
			if (tile.Piece != null && tile.Piece.PieceColor == PieceColor.WHITE)
			{
				DataManager.Instance.Data.Valhalla_Unlock++;

				if (DataManager.Instance.Data.Valhalla_Unlock < m_PieceToLoseOnFall)
				{
					return;
				}

				Unlock();
			}
		}
	}
}
