/*
 * Makes a risky coin investment each time play moves from BOARD_PLACEMENT to INGAME. Behave
 * detects that transition. Effect then plays the visual effect and passes a 0.1 s delay to the
 * inherited CO_Trigger coroutine. Trigger rolls the chance: on success the player loses
 * VALUE_TO_LOSE coins and the gambit destroys itself, otherwise the player earns VALUE_TO_EARN
 * with a coin animation.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitInvestor:BaseGambit
	{
		/// <summary>
		/// Key under which ComputeChance and GetAndDecrement track this roll.
		/// </summary>
		private readonly string m_OccurenceName="INVESTOR_CHANCE";
		[SerializeField] private int CHANCE_NUMERATOR=1;
		[SerializeField] private int CHANCE_DENUMERATOR=7;
		[SerializeField] private int VALUE_TO_EARN=4;
		[SerializeField] private int VALUE_TO_LOSE=20;
		/// <summary>
		/// True from a roll until the next player turn or BOARD_PLACEMENT; it decides whether
		/// OnDestroy gives the occurrence back.
		/// </summary>
		private bool m_SaveOccurrence;

		void Start()
		{
			SingletonMonoBehaviour<GameManager>.Instance.onStateChanged+=Behave;
			SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn+=SaveOccurrence;
		}

		void OnDestroy()
		{
			// A successful roll calls Destroy inside Trigger, so the flag is still true when this
			// runs and the occurrence count under m_OccurenceName is decremented.
			if(m_SaveOccurrence){
				SingletonMonoBehaviour<OccurrenceManager>.Instance.GetAndDecrement(m_OccurenceName);
			}
			if(SingletonMonoBehaviour<GameManager>.Instance){
				SingletonMonoBehaviour<GameManager>.Instance.onStateChanged-=Behave;
			}
			if(SingletonMonoBehaviour<TurnManager>.Instance){
				SingletonMonoBehaviour<TurnManager>.Instance.OnPlayerTurn-=SaveOccurrence;
			}
		}

		private void Behave(State state){
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.PAUSE){return;}
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.RUN_INFO){return;}
			if(state==State.INGAME && SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.BOARD_PLACEMENT){
				Effect();
			}
			if(state==State.BOARD_PLACEMENT){
				m_SaveOccurrence=false;
			}
		}
		private void SaveOccurrence(){
			m_SaveOccurrence=false;
		}

		private void Effect(){
			VisualEffect();
			StartCoroutine(CO_Trigger(0.1f));
		}

		public override void Trigger()
		{
			m_SaveOccurrence=true;
			// With the default fields the roll succeeds 1 time in 7.
			if(SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(CHANCE_NUMERATOR,CHANCE_DENUMERATOR,m_OccurenceName)){
				SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(VALUE_TO_LOSE);
                Destroy(gameObject);
            }else{
                SingletonMonoBehaviour<ChessDataManager>.Instance.IncreaseCoin(VALUE_TO_EARN);
                SingletonMonoBehaviour<MoneyAnimationManager>.Instance.SpawnMoney(transform,VALUE_TO_EARN);
            }
        }

		
	}
}
