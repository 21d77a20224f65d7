/*
 * Adds a knight to the stock the first time in a round that a knight captures, or that a promoted
 * piece captures while GambitManager.PegasusActivated is set. Behave records the capturing piece,
 * sets the saved LudoGambit_Used flag and passes a 0.3 s delay to CO_Trigger. Trigger then adds
 * the knight if there is room and m_Triggered is clear. Entering BOARD_PLACEMENT or SHOP, unless
 * coming back from PAUSE or RUN_INFO, clears both flags and shrinks the marker. Selling the gambit
 * clears the saved flag.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitLudo:BaseGambit
	{
        
        private BasePieceBehaviour m_CurrentHuntingPiece;
        /// <summary>
        /// Local used state; it is loaded from the saved flag in Start and set by Trigger.
        /// </summary>
        private bool m_Triggered;
        [SerializeField] private Transform m_UsedTransform;
		void Start()
		{
			SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
			SingletonMonoBehaviour<GameManager>.Instance.onStateChanged+=Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit+=ResetSave;

            // A saved used flag restores the marker at full size without a tween.
            m_Triggered = SingletonMonoBehaviour<ChessDataManager>.Instance.LudoGambit_Used;
            if(m_Triggered){
                m_UsedTransform.localScale=Vector3.one;
            }
		}

        private void ResetSave(GambitBehaviour gambit){
            if(gambit==GetComponent<GambitBehaviour>()){
                SingletonMonoBehaviour<ChessDataManager>.Instance.LudoGambit_Used=false;
            }
        }

		void OnDestroy()
		{

            if(SingletonMonoBehaviour<SelectionManager>.Instance){
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
            }
            if(SingletonMonoBehaviour<GameManager>.Instance){
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged-=Reset;
            }
            if(SingletonMonoBehaviour<SellManager>.Instance){
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit-=ResetSave;
            }
		}

        private void Reset(State state){
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.PAUSE){return;}
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.RUN_INFO){return;}

            if(state==State.BOARD_PLACEMENT || state==State.SHOP){
                SingletonMonoBehaviour<ChessDataManager>.Instance.LudoGambit_Used=false;
                m_Triggered=false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero,0.3f);
            }
        }

		/// <summary>
		/// Behave does not read m_Triggered, so every qualifying capture sets the saved flag and
		/// starts the coroutine, and Trigger decides whether anything happens.
		/// </summary>
		private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece,TileBehaviour tile){
            if(huntingPiece.GetPieceType() == PieceType.KNIGHT ||
            (huntingPiece.Modifier.IsPromoted && SingletonMonoBehaviour<GambitManager>.Instance.PegasusActivated)){
                m_CurrentHuntingPiece=huntingPiece;
                SingletonMonoBehaviour<ChessDataManager>.Instance.LudoGambit_Used=true;
                StartCoroutine(CO_Trigger(0.3f));
            }
        }
		public override void Trigger()
		{
            // With a full stock it returns before setting m_Triggered, so a later qualifying
            // capture can still grant the knight, even though Behave has already set the saved
            // flag.
            if(!SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()){return;}
            if(m_Triggered){return;}
            m_Triggered=true;
            m_UsedTransform.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack);
            VisualEffect();
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(PieceType.KNIGHT,transform.position);
            // Uses the piece recorded by the latest qualifying capture.
            m_CurrentHuntingPiece.GetComponent<PieceVisualEffect>().LudoEffect();
		}
	}
}
