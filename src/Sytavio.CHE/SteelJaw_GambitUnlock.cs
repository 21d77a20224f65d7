/*
 * Adds two kinds of events to one total: a PieceManager trap and a TileManager hunter-tile use.
 * Both overloads forward to _CheckIfUnlock, which increments
 * DataManager.Instance.Data.SteelJaw_Unlock and unlocks the gambit once the total reaches
 * m_PieceToTrap.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class SteelJaw_GambitUnlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_PieceToTrap = 30;

		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<PieceManager>.Instance.OnTrap += CheckIfUnlock;
			SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<PieceManager>.Instance)
			{
				SingletonMonoBehaviour<PieceManager>.Instance.OnTrap -= CheckIfUnlock;
			}

			if (SingletonMonoBehaviour<TileManager>.Instance)
			{
				SingletonMonoBehaviour<TileManager>.Instance.OnHunterTileUsed -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		/// <summary>
		/// Two overloads exist because the two events pass different arguments. Both ignore those
		/// arguments, so each event adds exactly one to the total.
		/// </summary>
		private void CheckIfUnlock(BasePieceBehaviour _)
		{
			_CheckIfUnlock();
		}

		private void CheckIfUnlock(BasePieceBehaviour _, TileBehaviour __)
		{
			_CheckIfUnlock();
		}

		private void _CheckIfUnlock()
		{
			DataManager.Instance.Data.SteelJaw_Unlock++;

			if (DataManager.Instance.Data.SteelJaw_Unlock < m_PieceToTrap)
			{
				return;
			}

			Unlock();
		}
	}
}
