/*
 * Gives a one-in-four chance, on captures, to add a random piece to the stock, at most once until
 * the next shop. Behave rolls on each capture while the ability is unused. A hit stores the
 * capturing piece and calls Effect, which checks stock space, marks the ability used both locally
 * and in ChessDataManager.KeyOfLife_Used, and passes a 0.7 s delay to CO_Trigger. Trigger shows
 * the marker and the piece's effect and adds the piece. Selling the gambit clears the saved flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sytavio.Core;
namespace Sytavio.CHE
{
	public class GambitKeyOfLife:BaseGambit
	{
        /// <summary>
        /// Restored from the saved flag in Start, so the used state carries over when the gambit is
        /// recreated.
        /// </summary>
        [SerializeField] private bool m_Used;
        [SerializeField] private Transform m_UsedTransform;
        /// <summary>
        /// Capturing piece from the last winning roll. Trigger dereferences it, so it must be set
        /// before Trigger runs.
        /// </summary>
        BasePieceBehaviour m_Piece;

		void Start()
		{
            SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture += Behave;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged+=OnStateChange;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit+=ResetSave;

            m_Used = SingletonMonoBehaviour<ChessDataManager>.Instance.KeyOfLife_Used;
            if(m_Used){
                m_UsedTransform.localScale=Vector3.one;
            }
		}

        private void ResetSave(GambitBehaviour gambit){
            if(gambit==GetComponent<GambitBehaviour>()){
                SingletonMonoBehaviour<ChessDataManager>.Instance.KeyOfLife_Used=false;
            }
        }
        private void OnStateChange(State state){
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.PAUSE){return;}
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.RUN_INFO){return;}
            // Only SHOP resets the ability; entering BOARD_PLACEMENT keeps it spent.
            if(state==State.SHOP){
                SingletonMonoBehaviour<ChessDataManager>.Instance.KeyOfLife_Used=false;
                m_Used = false;
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero,0.3f);
            }
        }

		void OnDestroy()
		{
            if(SingletonMonoBehaviour<SelectionManager>.Instance){
                SingletonMonoBehaviour<SelectionManager>.Instance.OnCapture -= Behave;
            }
            if(SingletonMonoBehaviour<GameManager>.Instance){
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged-=OnStateChange;
            }
            if(SingletonMonoBehaviour<SellManager>.Instance){
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit-=ResetSave;
            }
        }

        private void Behave(BasePieceBehaviour huntingPiece, BasePieceBehaviour capturedPiece,TileBehaviour tile){
            if(m_Used){return;}
            if(SingletonMonoBehaviour<ChanceManager>.Instance.ComputeChance(1,4,"KEY_OF_LIFE_CHANCE")){
                m_Piece=huntingPiece;
                Effect();
            }else{
                // A failed roll calls Nope on m_Gambit and leaves the ability unused.
                m_Gambit.Nope();
            }
        }

        private void Effect(){
            // With a full stock (count >= max) it returns before marking the ability used, so a
            // later capture can roll again.
            if(SingletonMonoBehaviour<StockManager>.Instance.GetPieceInStockCount()>=SingletonMonoBehaviour<StockManager>.Instance.GetMaxCount()){return;}
			SingletonMonoBehaviour<ChessDataManager>.Instance.KeyOfLife_Used=true;
            m_Used=true;
            VisualEffect();
            StartCoroutine(CO_Trigger(0.7f));
        }


		public override void Trigger()
		{
            m_UsedTransform.DOScale(Vector3.one,0.3f).SetEase(Ease.OutBack);
            m_Piece.GetComponent<PieceVisualEffect>().KeyOfLifeEffect();
            // The random occurrence keyed KEY_OF_LIFE with bounds 0 and 6 is cast straight to a
            // PieceType.
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece((PieceType)SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("KEY_OF_LIFE",0,6),m_Piece.transform.position);
        }

		
	}
}
