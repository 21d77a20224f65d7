/*
 * Counts player captures made by a queen, or by a bishop while the GambitManager's PopeEnable is
 * set, on tiles that the TileManager reports as white. It unlocks the gambit once the count
 * reaches m_PieceToCapture.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class WhiteCrown_GambitUnlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_PieceToCapture = 10;

		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<SelectionManager>.Instance)
			{
				SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour tile)
		{
			// && binds tighter than ||, so this reads as (bishop and PopeEnable) or queen. A queen
			// therefore counts whether or not PopeEnable is set.
			if (piece.GetPieceType() == PieceType.BISHOP && SingletonMonoBehaviour<GambitManager>.Instance.PopeEnable || piece.GetPieceType() == PieceType.QUEEN)
			{
				if (SingletonMonoBehaviour<TileManager>.Instance.GetTileColor(tile.TileColor) == TileColor.WHITE)
				{
					DataManager.Instance.Data.WhiteCrown_Unlock++;

					if (DataManager.Instance.Data.WhiteCrown_Unlock < m_PieceToCapture)
					{
						return;
					}

					Unlock();
				}
			}
		}
	}
}
