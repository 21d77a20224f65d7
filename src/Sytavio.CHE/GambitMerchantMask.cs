/*
 * Holds GambitManager.MerchantMaskEnable true for the life of this gambit: it is set in Start and
 * cleared in OnDestroy when the manager still exists.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitMerchantMask:BaseGambit
	{
		void Start()
		{
			SingletonMonoBehaviour<GambitManager>.Instance.MerchantMaskEnable=true;
			
		}

		void OnDestroy()
		{
            if(SingletonMonoBehaviour<GambitManager>.Instance){
                SingletonMonoBehaviour<GambitManager>.Instance.MerchantMaskEnable=false;
            }
		}

		public override void Trigger()
		{

		}

		
	}
}
