/*
 * Holds GambitManager.HorseMongerEnable true while this gambit exists: it is set in Start and
 * cleared in OnDestroy if the manager is still alive.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitHorseMonger:BaseGambit
	{
		void Start()
		{
			SingletonMonoBehaviour<GambitManager>.Instance.HorseMongerEnable=true;
			}

		void OnDestroy()
		{
            if(SingletonMonoBehaviour<GambitManager>.Instance){
                SingletonMonoBehaviour<GambitManager>.Instance.HorseMongerEnable=false;
            }
		}

		public override void Trigger()
		{

		}

		
	}
}
