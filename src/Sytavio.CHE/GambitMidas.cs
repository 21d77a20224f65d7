/*
 * Holds PieceManager.KeepGoldenPiece true while this gambit exists: it is set in Start and cleared
 * in OnDestroy if the manager is still alive.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitMidas:BaseGambit
	{
		void Start()
		{
			SingletonMonoBehaviour<PieceManager>.Instance.KeepGoldenPiece=true;
			
		}

		void OnDestroy()
		{
			if(SingletonMonoBehaviour<PieceManager>.Instance){
				SingletonMonoBehaviour<PieceManager>.Instance.KeepGoldenPiece=false;
			}
		}

		public override void Trigger()
		{

		}

		
	}
}
