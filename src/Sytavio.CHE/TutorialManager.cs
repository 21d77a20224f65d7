/*
 * Shows tutorial steps by instantiating step prefabs under the tutorial canvas at set moments. On
 * game state changes it shows the intro, shop and second-wave steps while the playtest tutorial is
 * unfinished. On player turns it shows the step about moving a piece from stock to board, until
 * the player places one. It also exposes scene UI references and tutorial gambits for the steps to
 * use. Subscriptions are made in Start only when the matching tutorial is still pending, and they
 * are removed on destroy or once the stock-to-board step counts as done.
 */
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Core;
using System;
using TMPro;

namespace Sytavio.CHE
{
    public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
    {
        /// <summary>
        /// Activated before every step is instantiated; nothing here turns it off again.
        /// </summary>
        [SerializeField]
        private GameObject m_CanvasTutorial;
        [SerializeField]
        private Transform m_CanvasTutorialChild;
        /// <summary>
        /// Shop steps go under this transform, and all other steps go under m_CanvasTutorialChild.
        /// </summary>
        [SerializeField]
        private Transform m_CanvasTutorialShopPlace;

        [Header("INTRO")]
        [SerializeField]
        private BaseTutorialBehaviourStep m_TutorialStart;
        [SerializeField]
        private BaseTutorialBehaviourStep m_TutorialShop;
        [SerializeField]
        private BaseTutorialBehaviourStep m_TutorialWave_2;
        [SerializeField]
        private BaseTutorialBehaviourStep m_TutorialPlacePieceFromStockToBoard;

        [SerializeField]
        private Transform m_GO_Button;
        [SerializeField]
        private Transform m_CrumbleUI;
        [SerializeField]
        private Transform m_Wait_Button;
        [SerializeField]
        private Transform m_PromotionPlace;
        [SerializeField]
        private CanvasPreparation m_CanvasPreparation;

        public Transform GoButton {get{return this.m_GO_Button;} set{this.m_GO_Button = value;}}
        public Transform CrumbleUI {get{return this.m_CrumbleUI;} set{this.m_CrumbleUI = value;}}
        public Transform WaitButton {get{return this.m_Wait_Button;} set{this.m_Wait_Button = value;}}
        public Transform PromotionPlace {get{return this.m_PromotionPlace;} set{this.m_PromotionPlace = value;}}

        [Header("SHOP")]
        [SerializeField]
        private SO_Gambit m_TutorialGambit;
        [SerializeField]
        private Image m_Background;
        [SerializeField]
        private Transform m_ShopGambitParent;

        [SerializeField]
        private Outline m_OutlineToken;
        [SerializeField]
        private Outline m_OutlineUpgrade;
        [SerializeField]
        private Outline m_OutlineQuitShop;

        [SerializeField]
        private GameObject m_RerollButton;
        [SerializeField]
        private Transform m_QuitShopButton;

        public SO_Gambit TutorialGambit {get{return this.m_TutorialGambit;} set{this.m_TutorialGambit = value;}}
        public Image Background {get{return this.m_Background;} set{this.m_Background = value;}}
        public Outline OutlineToken {get{return this.m_OutlineToken;} set{this.m_OutlineToken = value;}}
        public Outline OutlineUpgrade {get{return this.m_OutlineUpgrade;} set{this.m_OutlineUpgrade = value;}}
        public Outline OutlineQuitShop {get{return this.m_OutlineQuitShop;} set{this.m_OutlineQuitShop = value;}}
        public Transform QuitShopButton {get{return this.m_QuitShopButton;} set{this.m_QuitShopButton = value;}}
        public CanvasPreparation CanvasPreparation {get{return this.m_CanvasPreparation;} set{this.m_CanvasPreparation = value;}}
        /// <summary>
        /// Declared for other code to raise and hear; nothing here raises it.
        /// </summary>
        public Action OnFinishTutorial;
        public GameObject CanvasTutorial {get{return this.m_CanvasTutorial;} set{this.m_CanvasTutorial = value;}}
        public Transform ShopGambitParent {get{return this.m_ShopGambitParent;} set{this.m_ShopGambitParent = value;}}
        public GameObject RerollButton {get{return this.m_RerollButton;} set{this.m_RerollButton = value;}}

        [SerializeField]
        private SO_Gambit m_SecondTutorialShopGambit_1;

        public SO_Gambit SecondTutorialShopGambit1 {get{return this.m_SecondTutorialShopGambit_1;} set{this.m_SecondTutorialShopGambit_1 = value;}}

        [SerializeField]
        private SO_Gambit m_SecondTutorialShopGambit_2;

        public SO_Gambit SecondTutorialShopGambit2 {get{return this.m_SecondTutorialShopGambit_2;} set{this.m_SecondTutorialShopGambit_2 = value;}}

        /// <summary>
        /// Behave is subscribed only if the playtest tutorial is unfinished at Start, so the flag
        /// checks inside Behave are still needed once the tutorial is finished later.
        /// </summary>
        void Start()
        {
            if(!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                GameManager.Instance.onStateChanged += Behave;
            }

            if(!DataManager.Instance.Data.TutorialStockToBoard_Seen)
            {
                TurnManager.Instance.OnPlayerTurn += CheckIfShouldShowStockToBoardTutorial;  
                SelectionManager.Instance.OnPlacePieceOnBoardInGame += ConsiderTutoStockToBoardDone;
            }
        }

        /// <summary>
        /// Any in-game placement of a piece onto the board through SelectionManager marks the
        /// stock-to-board tutorial as seen and drops both subscriptions, so this runs once. Its
        /// parameters are unused.
        /// </summary>
        void ConsiderTutoStockToBoardDone(BasePieceBehaviour _, TileBehaviour __ = null)
        {
            DataManager.Instance.Data.TutorialStockToBoard_Seen = true;
            if(TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= CheckIfShouldShowStockToBoardTutorial;  
            }
            if(SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= ConsiderTutoStockToBoardDone;
            }
        }

        /// <summary>
        /// Each singleton is null-checked because it may already be destroyed when this one is.
        /// Removing a handler that was never added does nothing.
        /// </summary>
        void OnDestroy()
        {
            if(GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Behave;
            }
            if(TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= CheckIfShouldShowStockToBoardTutorial;  
            }
            if(SelectionManager.Instance)
            {
                SelectionManager.Instance.OnPlacePieceOnBoardInGame -= ConsiderTutoStockToBoardDone;
            }
        }

        void Behave(State state)
        {
            // Intro step: the first board placement after choosing pieces.
            if(state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState == State.PIECE_SELECTION)
            {
                if(ChessDataManager.Instance.TutorialDonePlaytest) return;

                CanvasTutorial.SetActive(true);
                Instantiate(m_TutorialStart, m_CanvasTutorialChild);
                return;
            }
            
            // The shop step follows a win and depends on ShopTutorialDone rather than on the
            // playtest flag.
            if(state == State.SHOP && GameManager.Instance.PreviousState == State.WIN)
            {
                if(ChessDataManager.Instance.ShopTutorialDone) return;

                CanvasTutorial.SetActive(true);
                Instantiate(m_TutorialShop, m_CanvasTutorialShopPlace);
                return;
            }
            
            // Second-wave step: back to board placement from the shop.
            if(GameManager.Instance.PreviousState == State.SHOP && state == State.BOARD_PLACEMENT)
            {
                if(ChessDataManager.Instance.TutorialDonePlaytest) return;

                CanvasTutorial.SetActive(true);
                Instantiate(m_TutorialWave_2, m_CanvasTutorialChild);
                return;
            }
        }

        /// <summary>
        /// Runs on every player turn while subscribed, so the step is created again on each
        /// qualifying turn until a placement or UnsubscribeToStockToBoardTutorial ends it. It needs
        /// no boss portal, at least one white piece, fewer board pieces than MaxPieceOnBoard, a
        /// non-empty stock and the playtest tutorial done.
        /// </summary>
        void CheckIfShouldShowStockToBoardTutorial()
        {
            if(DataManager.Instance.Data.TutorialStockToBoard_Seen) return;
            if(BossManager.Instance.Portal) return;

            if(PieceManager.Instance.GetWhitePieces().Count == 0) return;
            
            if(BoardManager.Instance.GetPlayerPiecesInBoardCount() < ChessDataManager.Instance.MaxPieceOnBoard
            && !StockManager.Instance.IsEmpty()
            && ChessDataManager.Instance.TutorialDonePlaytest)
            {
                CanvasTutorial.SetActive(true);
                Instantiate(m_TutorialPlacePieceFromStockToBoard, m_CanvasTutorialChild);
            }
        }

        /// <summary>
        /// Takes the first child of ShopGambitParent. GetChild throws if there is no child, and the
        /// result is null if that child has no GambitToBuy.
        /// </summary>
        public GambitToBuy GetTutorialGambit()
        {
            return ShopGambitParent.GetChild(0).gameObject.GetComponent<GambitToBuy>();
        }

        /// <summary>
        /// Stops the per-turn check without marking the tutorial as seen, so Start subscribes it
        /// again while the flag stays false.
        /// </summary>
        public void UnsubscribeToStockToBoardTutorial()
        {
            if(TurnManager.Instance)
            {
                TurnManager.Instance.OnPlayerTurn -= CheckIfShouldShowStockToBoardTutorial;  
            }
        }
    }
}
