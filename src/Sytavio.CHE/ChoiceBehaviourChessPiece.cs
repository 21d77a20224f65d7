/*
 * Drives one chess piece card on a reward wheel. Initialize binds a PieceType and its wheel, fills
 * the localized text and icons, offsets the sell price container by piece type and pops the take
 * button in. A right click adds the piece to the stock, or to the board when the stock has no
 * room, and a left click sells it for coins. Both refuse unless the card is selected and neither
 * it nor its wheel is used, and both end by calling the wheel's Take. Taking raises
 * OnPickWheelPiece, which every subscribed card answers by hiding its button and sliding down.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using ChocDino.UIFX;
using DG.Tweening;
using Febucci.TextAnimatorForUnity;
using Febucci.TextAnimatorForUnity.Rendering;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class ChoiceBehaviourChessPiece : BaseChoiceBehaviour
    {
        /// <summary>
        /// Name and description keys for the bound piece, read by Traduction.
        /// </summary>
        private SO_PiecesInfo m_Info;
        private PieceType m_PieceType;
        /// <summary>
        /// Wheel that owns this card: its Used flag blocks both clicks and its Take ends the pick.
        /// </summary>
        private ChessPieceRewardWheelBehaviour m_RewardWheelBehaviour;
        
        [SerializeField] private Transform m_Button;
        [SerializeField] private CanvasGroup m_Group;
        [SerializeField] private TMP_Text m_ButtonText;

        //----------------------------------------------------------
        
        private void Start()
        {
            LocalizationManager.Instance.OnChangeLanguage += Traduction;
            
            // Every card on the wheel subscribes, so one take hides the buttons of all of them,
            // the taker's included.
            ChessDataManager.Instance.OnPickWheelPiece += HideButton;
        }

        private void OnDestroy()
        {
            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= Traduction;
            }

            // Either manager may be gone first during teardown, so each unsubscribe is guarded on
            // its own.
            if (ChessDataManager.Instance)
            {
                ChessDataManager.Instance.OnPickWheelPiece -= HideButton;
            }
        }

        /// <summary>
        /// Input on the group and the button's EventTrigger is cut before animating, so no click
        /// lands during the 0.65 s fade and the 200 unit slide down.
        /// </summary>
        private void HideButton()
        {
            m_Group.interactable = false;
            m_Group.blocksRaycasts = false;
            m_Button.GetComponent<EventTrigger>().enabled = false;
            m_Button.DOKill();
            m_Button.localScale = Vector3.zero;
            m_Group.DOKill();
            m_Group.DOFade(0, 0.65f);
            transform.DOLocalMoveY(transform.localPosition.y - 200, 0.65f);
        }
        
        /// <summary>
        /// Replaces the base update and only spins the halo about the z axis, at m_RotationSpeed
        /// degrees per second.
        /// </summary>
        protected override void Update()
        {
            m_Halo.Rotate(Vector3.forward * (Time.deltaTime * m_RotationSpeed));
        }
        
        public override void Appear(float delay)
        {
            base.Appear(delay);
            
            m_SellContainer.DOKill();
            m_SellContainer.localScale = m_DefaultScale;
            
            m_TextPrice.text = LocalizationManager.Instance.RewriteDescription("<color=*>$" +
                SellManager.Instance.GetSellPrice(m_PieceType));
            m_TextSell.text = LocalizationManager.Instance.GetTraduction()["utils"]["sell-explanation"];
        }


        /// <summary>
        /// Traduction needs m_Info, so it runs after the lookup, and the description it sets is
        /// rewritten afterwards.
        /// </summary>
        public void Initialize(PieceType pieceType, ChessPieceRewardWheelBehaviour rewardWheelBehaviour)
        {
            m_RewardWheelBehaviour = rewardWheelBehaviour;

            m_PieceType = pieceType;

            m_Info = Library.Instance.GetInfo(m_PieceType);

            Traduction();

            m_Icon.sprite = Library.Instance.GetSprite(m_PieceType);
            m_IconHighlight.sprite = Library.Instance.GetSprite(m_PieceType);
            m_Description.text = LocalizationManager.Instance.RewriteDescription(m_Description.text);
            m_Icon.gameObject.SetActive(true);
            m_Used = false;

            // Sell container x is offset - 100: a pawn or bishop gets -20, a queen or king +10,
            // and rook, knight and NONE keep 90, giving -10. Values outside the listed cases
            // throw.
            var offset = 90;
            switch (pieceType)
            {
                case PieceType.NONE:
                    break;
                case PieceType.PAWN:
                    offset = 80;
                    break;
                case PieceType.ROOK:
                    offset = 90;
                    break;
                case PieceType.KNIGHT:
                    offset = 90;
                    break;
                case PieceType.BISHOP:
                    offset = 80;
                    break;
                case PieceType.QUEEN:
                    offset = 110;
                    break;
                case PieceType.KING:
                    offset = 110;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pieceType), pieceType, null);
            }

            var localPosition = m_SellContainer.transform.localPosition;
            localPosition.x = offset - 100;
            m_SellContainer.transform.localPosition = localPosition;
                    
            m_Button.DOKill();
            m_Button.localScale = Vector3.zero;
            // The take button grows in over 0.25 s after a 0.4 s wait.
            m_Button.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetDelay(0.4f);
        }

        /// <summary>
        /// Fills the title and description from the "piece" table by the keys in m_Info, and the
        /// button label from the "choice" table.
        /// </summary>
        private void Traduction()
        {
            var traduction = LocalizationManager.Instance.GetTraduction();
            m_Title.text = traduction["piece"][m_Info.PieceName];
            m_Description.text = traduction["piece"][m_Info.PieceDescription];
            m_ButtonText.text = traduction["choice"]["take"];
        }

        //----------------------------------------------------------

        public override void OnClick()
        {
        }

        public override void RightClick()
        {
            if (m_RewardWheelBehaviour.Used) return;
            if (m_Used) return;
            if (!m_Selected) return;
                
            // In the shop, wheel game, pachinko, gachapon and tile placement states droppableCount
            // is -1, which counts as one extra wave in the formula below.
            var droppableCount = 0;
            if (GameManager.Instance.CurrentState == State.SHOP ||
                GameManager.Instance.CurrentState == State.WHEEL_GAME ||
                GameManager.Instance.CurrentState == State.PACHINKO ||
                GameManager.Instance.CurrentState == State.GACHAPON ||
                GameManager.Instance.CurrentState == State.TILE_PLACEMENT)
            {
                droppableCount = -1;
            }

            // Extra room above stock capacity grows every five waves and is capped at 16. At wave
            // 10 outside those states, (10 - 0) / 5 + 5 = 7, doubled to 14. At wave 15 the value
            // reaches 8, the cap, giving 16.
            var playerStockOffset = Mathf.Min(8, (ChessDataManager.Instance.CurrentWave - droppableCount) / 5 + 5) * 2;

            // If can't take
            if (PieceManager.Instance.GetPlayerPiecesCount() >= StockManager.Instance.GetMaxCount() + playerStockOffset)
            {
                FeedbackCantBuy();
                SpawnCantTakeEffect_Pieces();
                return;
            }
            
            // Raised before m_Used is set, and this card's own HideButton runs here too.
            ChessDataManager.Instance.OnPickWheelPiece?.Invoke();

            m_Used = true;

            // Add to stock
            StockManager.Instance.AddPiece(m_PieceType, transform.position, goOnBoard: !StockManager.Instance.RoomAvailable());

            m_Icon.enabled = false;
            HideExplanation();
            m_Halo.gameObject.SetActive(false);

            m_RewardWheelBehaviour.Take();
        }

        public override void LeftClick()
        {
            if (m_RewardWheelBehaviour.Used) return;
            if (m_Used) return;
            if (!m_Selected) return;

            // If can't buy
            if (StockManager.Instance.GetPieceInStockCount() >= StockManager.Instance.GetMaxCount())
            {
                FeedbackCantBuy();
                SpawnCantSellEffect();
                return;
            }
            
            if (PieceManager.Instance.GetPlayerPiecesCount() >= StockManager.Instance.GetMaxCount() + ChessDataManager.Instance.MaxPieceOnBoard)
            {
                FeedbackCantBuy();
                SpawnCantSellEffect();
                return;
            }

            m_Selected = true;

            m_Icon.gameObject.SetActive(false);

            // Sell animation
            m_SellContainer.DOKill();
            m_SellContainer.DOScale(m_DefaultScale, 0.2f);

            // The sell price depends only on the piece type, the same value Appear shows.
            var price = SellManager.Instance.GetSellPrice(m_PieceType);

            ChessDataManager.Instance.IncreaseCoin(price);
            MoneyAnimationManager.Instance.SpawnMoney(transform, price);

            // Both outcomes end through the wheel's Take.
            m_RewardWheelBehaviour.Take();
        }

        /// <summary>
        /// Clearing first makes the button get a fresh select even if it was already selected,
        /// since EventSystem ignores a request to select the current object again.
        /// </summary>
        public void SetSelectedNavigation()
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(m_Button.gameObject);
        }
    }
}
