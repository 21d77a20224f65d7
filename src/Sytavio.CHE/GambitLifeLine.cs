/*
 * Refills an empty stock once, then removes itself. Start and the put, place and sell events all
 * lead to Behave(), which triggers only when StockManager reports the stock empty. Trigger removes
 * the collider, plays the effect, starts CO_GetPieces and schedules its own GameObject for
 * destruction after 0.5 s.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.CHE
{
	public class GambitLifeLine:BaseGambit
	{
        /// <summary>
        /// Pending delayed check after a sale. Each sale restarts it, so several quick sales lead
        /// to a single check 0.3 s after the last one.
        /// </summary>
        private Coroutine m_SellCoroutine;
        void Start()
		{	
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceOnBoard += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += Behave;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece+=Behave;
            // Checks once at start, so a gambit that arrives while the stock is already empty
            // fires at once.
            Behave();
		}
        void OnDestroy()
		{	
            if(SingletonMonoBehaviour<SelectionManager>.Instance){
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPutPieceOnBoard -= Behave;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= Behave;
            }
            if(SingletonMonoBehaviour<SellManager>.Instance){
                SingletonMonoBehaviour<SellManager>.Instance.OnSellPiece-=Behave;
            }
		}

        private void Behave(BasePieceBehaviour a){
            if(m_SellCoroutine != null){
                StopCoroutine(m_SellCoroutine);
            }
            m_SellCoroutine = StartCoroutine(CO_Behave(0.3f));
        }

        private IEnumerator CO_Behave(float delay){
            yield return new WaitForSeconds(delay);
            Behave();
        }
        private void Behave(BasePieceBehaviour a, TileBehaviour b){
            Behave();
        }

        private void Behave(){
            if(!SingletonMonoBehaviour<StockManager>.Instance.IsEmpty()){return;}
            Trigger();
        }
		public override void Trigger()
		{
			Destroy(this.GetComponent<Collider2D>());//CA PERMET DE PAS SE FAIRE IMMOLER
            VisualEffect();
            StartCoroutine(CO_GetPieces());
            // The 0.5 s delay leaves time for up to three additions 0.1 s apart, which finish by
            // 0.2 s.
            Destroy(gameObject, 0.5f);
		}
        IEnumerator CO_GetPieces(){
            for(int i=0; i<3; i++){
                // When the stock has no room, that pass is skipped without a wait, so fewer than
                // three pieces may be added.
                if(SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable()){
                    SingletonMonoBehaviour<StockManager>.Instance.AddPiece(SingletonMonoBehaviour<PieceManager>.Instance.GetRandomPiece("LIFE_LINE"),transform.position);
					yield return new WaitForSeconds(0.1f);
                }
            }
        }

		
	}
}
