/*
 * Marks a one-shot hidden-queen ability as spent on the player's first action of a round, and
 * shows a used marker. Start raises GambitManager.HiddenQueen and hooks the handlers. Moves,
 * in-game placements, promotions and waits all funnel into Behave(a, b), which sets both the local
 * m_Used and the saved ChessDataManager.HiddenQueen_Used flag. Entering SHOP or BOARD_PLACEMENT
 * clears both flags and shrinks the marker, and selling this gambit clears the saved flag.
 * OnDestroy lowers the GambitManager flag and unhooks every handler.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Core;
namespace Sytavio.CHE
{
	public class GambitHiddenQueen:BaseGambit
	{
        /// <summary>
        /// Local copy of the saved used flag; while true, Behave returns at once until Reset clears
        /// it.
        /// </summary>
        private bool m_Used;
        /// <summary>
        /// Marker that is scaled to one when the ability is used and to zero when it resets.
        /// </summary>
        [SerializeField] private Transform m_UsedTransform;

        void Start()
		{
            SingletonMonoBehaviour<GambitManager>.Instance.HiddenQueen=true;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnMove += Behave;
            SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame += Behave;
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer+=Behave;
            SingletonMonoBehaviour<WaitManager>.Instance.OnWait+=Behave;
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged+=Reset;
            SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit+=ResetSave;

            // A gambit that starts while the saved flag is set, or while the game is already
            // INGAME, starts spent. It sets the saved flag itself and shows the marker at full
            // size with no tween.
            if(SingletonMonoBehaviour<ChessDataManager>.Instance.HiddenQueen_Used || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.INGAME){
                SingletonMonoBehaviour<ChessDataManager>.Instance.HiddenQueen_Used=true;
                m_Used=true;
                m_UsedTransform.localScale=Vector3.one;
            }
		}

		void OnDestroy()
		{
            // Each manager is tested first because Unity's object check is false once it has been
            // destroyed, as can happen during teardown, so only live managers are touched.
            if(SingletonMonoBehaviour<GambitManager>.Instance){
                SingletonMonoBehaviour<GambitManager>.Instance.HiddenQueen=false;
            }
            if(SingletonMonoBehaviour<SelectionManager>.Instance){
                SingletonMonoBehaviour<SelectionManager>.Instance.OnMove -= Behave;
                SingletonMonoBehaviour<SelectionManager>.Instance.OnPlacePieceOnBoardInGame -= Behave;
            }
            if(SingletonMonoBehaviour<PromotionManager>.Instance){
                SingletonMonoBehaviour<PromotionManager>.Instance.OnPromotePlayer-=Behave;
            }
            if(SingletonMonoBehaviour<WaitManager>.Instance){
                SingletonMonoBehaviour<WaitManager>.Instance.OnWait-=Behave;
            }
            if(SingletonMonoBehaviour<GameManager>.Instance){
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged-=Reset;
            }
            if(SingletonMonoBehaviour<SellManager>.Instance){
                SingletonMonoBehaviour<SellManager>.Instance.OnSellGambit-=ResetSave;
            }
        }


        /// <summary>
        /// Parameterless overload, so that an event with no arguments can reach the same logic.
        /// </summary>
        private void Behave(){
            Behave(null,null);
        }

        private void Reset(State state){
            // Coming back from PAUSE or RUN_INFO does not count as a new round. For example, PAUSE
            // -> SHOP leaves m_Used set.
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.PAUSE){return;}
            if(SingletonMonoBehaviour<GameManager>.Instance.PreviousState==State.RUN_INFO){return;}
            if(state==State.SHOP || state==State.BOARD_PLACEMENT){
                m_Used=false;
                SingletonMonoBehaviour<ChessDataManager>.Instance.HiddenQueen_Used=false;
                // DOKill stops any running scale tween, so the 0.3 s shrink does not compete with
                // a grow still in progress.
                m_UsedTransform.DOKill();
                m_UsedTransform.DOScale(Vector3.zero,0.3f);
            }
        }

        private void Behave (BasePieceBehaviour a, TileBehaviour b){
            // Once used, later actions do nothing until Reset clears the flag.
            if(m_Used){return;}
            SingletonMonoBehaviour<ChessDataManager>.Instance.HiddenQueen_Used=true;
            m_UsedTransform.DOKill();
            m_UsedTransform.DOScale(Vector3.one,0.3f);
            m_Used=true;
            VisualEffect();
        }

        /// <summary>
        /// Overload matching the promotion event; the piece type is ignored.
        /// </summary>
        private void Behave(PieceType type){
            if(m_Used){return;}
            Behave(null,null);
        }

        private void ResetSave(GambitBehaviour gambit){
            // Only the sale of this object's own GambitBehaviour clears the saved flag; m_Used and
            // the marker are left unchanged.
            if(gambit==GetComponent<GambitBehaviour>()){
                SingletonMonoBehaviour<ChessDataManager>.Instance.HiddenQueen_Used=false;
            }
        }

        /// <summary>
        /// Has no effect; the behaviour runs in the event handlers.
        /// </summary>
        public override void Trigger()
		{
        }
	}
}
