/*
 * Listens for EnemyManager captures and counts those where the captured piece is a rook, storing
 * the count in DataManager.Instance.Data.TheROOOOOK_Unlock.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
	public class TheRoooook_Unlock : BaseGambitUnlocker
	{
		[SerializeField] private int m_RookToLose = 20;

		#region Subscribe Events

		protected override void SubscribeToEvent()
		{
			SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture += CheckIfUnlock;
		}

		protected override void UnSubscribeToEvent()
		{
			if (SingletonMonoBehaviour<EnemyManager>.Instance)
			{
				SingletonMonoBehaviour<EnemyManager>.Instance.OnCapture -= CheckIfUnlock;
			}
		}

		#endregion Subscribe Events

		private void CheckIfUnlock(BasePieceBehaviour piece, BasePieceBehaviour capturedPiece, TileBehaviour _)
		{
			if (capturedPiece.GetPieceType() == PieceType.ROOK)
			{
				DataManager.Instance.Data.TheROOOOOK_Unlock++;

				// Rather than calling Unlock(), this asks the GambitUnlockManager to unlock
				// m_GambitId directly and then destroys this GameObject. With the default of 20,
				// the twentieth rook lost triggers it.
				if (DataManager.Instance.Data.TheROOOOOK_Unlock >= m_RookToLose)
				{
					SingletonMonoBehaviour<GambitUnlockManager>.Instance.UnlockGambit(m_GambitId);
					Destroy(gameObject);
					return;
				}
			}
		}
	}
}
