/*
 * Runs one piece slot of the shop. Initialize fills it for a piece type, pops it in with a delayed
 * scale tween and sets up its lock button, while Start subscribes to shop and coin events so the
 * shown price and its affordability colouring are recomputed whenever those change. Hovering calls
 * ShowExplanation and HideExplanation to enlarge the slot and slide the movement diagram in or
 * out. OnClick checks tutorial state, coins and piece capacity before charging, adding the piece
 * to stock, flagging the slot in ChessDataManager and saving. Hide then turns the slot into a
 * dimmed placeholder that no longer reacts to input.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class PieceToBuyButton : ToBuyMonoBehaviour
    {
        [SerializeField] private Image m_RaycastImage;
        [SerializeField] private Image m_Icon;
        [SerializeField] private Image m_MovementImage;
        [SerializeField] private TMP_Text m_TextPrice;
        [SerializeField] private TMP_Text m_PieceName;
        [SerializeField] private TMP_Text m_Description;
        [SerializeField] private Transform m_Explanation;
        [SerializeField] private GameObject m_PriceContainer;
        [SerializeField] private LockButton m_LockButton;
        [SerializeField] protected Shadow m_Shadow;

        /// <summary>
        /// Last price computed by ComputePrice; it stays -1 until ComputePrice first runs.
        /// </summary>
        [SerializeField] private int m_Price = -1;
        /// <summary>
        /// Sibling position captured in Initialize and used as the key into
        /// ChessDataManager.ShopItemToBuy when the piece is bought.
        /// </summary>
        [SerializeField] private int m_Index = -1;

        [Header("MOVEMENT INFOS")] [SerializeField]
        private Transform m_MovementContainer;

        [SerializeField] private Transform m_MovementHiddenPlace;
        [SerializeField] private Transform m_MovementVisiblePlace;

        private PieceType m_PieceType;
        /// <summary>
        /// Set by Hide; once true, ShowExplanation and OnClick return immediately.
        /// </summary>
        private bool m_Used;
        /// <summary>
        /// Keeps the hover tweens from restarting while the explanation is already up, and lets
        /// HideExplanation skip when nothing is shown.
        /// </summary>
        private bool m_Shown;
        private bool m_bought;
        private SO_PiecesInfo m_Info;

        public bool Bought => m_bought;

        private void Start()
        {
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopAppear += ComputePrice;
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopSold += ComputePrice;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinDecreased += ComputePrice;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased += ComputePrice;
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Traduction;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<SellManager>.Instance)
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Traduction;
            // When the shop manager is already gone, as during teardown, the remaining
            // unsubscriptions are skipped.
            if (!SingletonMonoBehaviour<SellManager>.Instance) return;
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopAppear -= ComputePrice;
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopSold -= ComputePrice;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased -= ComputePrice;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinDecreased -= ComputePrice;
        }

        public void Initialize(PieceType pieceType, float scaleWaitingTime, int price, bool locked)
        {
            m_bought = false;
            // Starting at zero scale lets the tween below pop the slot in, and scaleWaitingTime
            // staggers that pop.
            transform.localScale = Vector3.zero;
            m_PieceType = pieceType;
            // m_Info must be assigned before Traduction reads its name and description keys.
            m_Info = SingletonMonoBehaviour<Library>.Instance.GetInfo(m_PieceType);
            m_Icon.sprite = SingletonMonoBehaviour<Library>.Instance.GetSprite(m_PieceType);
            // Runs after m_PieceType is set because the price lookup depends on the type.
            ComputePrice();
            transform.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutBack).SetDelay(scaleWaitingTime);
            Traduction();
            m_MovementImage.sprite = SingletonMonoBehaviour<Library>.Instance.GetPieceMovementVisual(pieceType);
            // A letter prefix per piece type is handed to the lock button; NONE leaves it empty
            // and any other value throws.
            string added = "";
            switch (pieceType)
            {
                case PieceType.PAWN:
                    added = "P_";
                    break;
                case PieceType.ROOK:
                    added = "R_";
                    break;
                case PieceType.KNIGHT:
                    added = "N_";
                    break;
                case PieceType.BISHOP:
                    added = "B_";
                    break;
                case PieceType.QUEEN:
                    added = "Q_";
                    break;
                case PieceType.KING:
                    added = "K_";
                    break;
                case PieceType.NONE:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(pieceType), pieceType, null);
            }

            // The index is read here, so the slot must already sit at its final place among its
            // siblings when Initialize is called.
            m_Index = transform.GetSiblingIndex();
            m_LockButton.Initialize(added, locked);
        }

        private void Traduction()
        {
            JSONNode traduction = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            // Localized strings come from the "piece" section, keyed by the name and description
            // keys stored in the piece info.
            m_PieceName.text = (string)traduction["piece"][m_Info.PieceName];
            m_Description.text = (string)traduction["piece"][m_Info.PieceDescription];
        }

        private void ComputePrice()
        {
            // The base price from Library is passed through SellManager.GetPrice to get the
            // current shop price, and then the label and colours refresh.
            m_Price = SingletonMonoBehaviour<SellManager>.Instance.GetPrice(
                SingletonMonoBehaviour<Library>.Instance.GetPrice(m_PieceType));
            m_TextPrice.text = $"${m_Price}";
            ChangePriceColor();
        }

        private void ChangePriceColor()
        {
            // Only a strictly greater price counts as unaffordable, so a price equal to the coin
            // count shows as buyable. This matches the Coins < m_Price test in OnClick.
            if (m_Price > SingletonMonoBehaviour<ChessDataManager>.Instance.Coins)
            {
                m_TextPrice.color = SingletonMonoBehaviour<Library>.Instance.CanNotBuyColor;
                m_Shadow.enabled = false;
                m_Icon.color = SingletonMonoBehaviour<Library>.Instance.CanNotBuyColorIcon;
            }
            else
            {
                m_TextPrice.color = SingletonMonoBehaviour<Library>.Instance.CanBuyColor;
                m_Shadow.enabled = true;
                m_Icon.color = Color.white;
            }
        }

        public void ShowExplanation()
        {
            if (m_Used) return;
            if (m_Shown) return;
            // Negative padding widens the image's hit area by 20 units on each side while the slot
            // is enlarged; HideExplanation restores zero padding.
            m_RaycastImage.raycastPadding = Vector4.one*-20f;
            m_Shown = true;
            // Killing running tweens and snapping the scale to one makes the 1.2 hover scale
            // always start from the same size, even mid-way through the entry pop.
            transform.DOKill();
            transform.localScale = Vector3.one;
            transform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.OutBack);
            AudioManager.Play(AudioEvents.UI_MouseOver, pitch: Random.Range(1f, 1.1f));
            m_Explanation.DOKill();
            // The explanation panel starts tilted by 15 degrees and springs back to level while it
            // grows to 0.8.
            m_Explanation.localRotation = Quaternion.Euler(Vector3.forward * 15);
            m_Explanation.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
            m_Explanation.DOScale(Vector3.one * 0.8f, 0.3f).SetEase(Ease.OutBack);
            m_MovementContainer.DOKill();
            // The movement panel slides to its visible anchor after a 0.25 s delay, so it arrives
            // after the slot has grown.
            m_MovementContainer.DOLocalMove(m_MovementVisiblePlace.localPosition, 0.25f).SetEase(Ease.OutBack)
                .SetDelay(0.25f);
        }

        public void HideExplanation()
        {
            if (!m_Shown) return;
            m_RaycastImage.raycastPadding = Vector4.zero;
            m_Shown = false;
            transform.DOKill();
            // The scale is forced to 1.2 before shrinking so the shrink starts from the hover
            // size, even if the grow tween was interrupted.
            transform.localScale = Vector3.one * 1.2f;
            transform.DOScale(Vector3.one * 1f, 0.1f).SetEase(Ease.InBack);
            m_Explanation.DOKill();
            m_Explanation.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InBack);
            m_MovementContainer.DOKill();
            m_MovementContainer.DOLocalMove(m_MovementHiddenPlace.localPosition, 0.25f).SetEase(Ease.InBack);
        }

        public void OnClick()
        {
            if (!SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialDonePlaytest) return;
            // A click released with the right mouse button does not buy.
            if (Input.GetMouseButtonUp(1)) return;
            if (m_Used) return;
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.Coins < m_Price)
            {
                FeedbackCantBuy();
                return;
            }

            // In shop-like states the wave counts as one higher. For example, wave 12 in SHOP
            // gives (12 + 1) / 5 + 5 = 7 with integer division, so the allowance is 14 extra
            // pieces. From an adjusted wave of 15 upward, Min caps the value at 8, so the
            // allowance never exceeds 16.
            int modif = 0;
            if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.SHOP
                || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.WHEEL_GAME
                || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.PACHINKO
                || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.GACHAPON
                || SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.TILE_PLACEMENT)
                modif = -1;
            int nbMaxExtra = Mathf.Min(8, (SingletonMonoBehaviour<ChessDataManager>.Instance.CurrentWave - modif) /
                                          5 + 5) * 2;
            // Buying is refused once the player's piece count reaches the stock maximum plus that
            // allowance.
            if (SingletonMonoBehaviour<PieceManager>.Instance.GetPlayerPiecesCount() >=
                SingletonMonoBehaviour<StockManager>.Instance.GetMaxCount() + nbMaxExtra)
            {
                FeedbackCantBuy();
                return;
            }

            SingletonMonoBehaviour<ChessDataManager>.Instance.HasBuySomething();
            AudioManager.Play(AudioEvents.Buy, pitch: Random.Range(0.9f, 1.1f));

            // Each bought type lowers its matching gambit influence by 1. NONE changes nothing,
            // and values not listed are passed over without error.
            switch (m_PieceType)
            {
                case PieceType.PAWN:
                    SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.PAWN, -1f);
                    break;
                case PieceType.ROOK:
                    SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.ROOK, -1f);
                    break;
                case PieceType.KNIGHT:
                    SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.KNIGHT,
                        -1f);
                    break;
                case PieceType.BISHOP:
                    SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.BISHOP,
                        -1f);
                    break;
                case PieceType.QUEEN:
                    SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.QUEEN, -1f);
                    break;
                case PieceType.KING:
                    SingletonMonoBehaviour<BuildBalanceManager>.Instance.IncreaseGambitInfluence(Gambit_Focus.KING, -1f);
                    break;
                case PieceType.NONE:
                    break;
            }

            // Coins are only deducted after every check has passed. The last AddPiece argument is
            // true when the stock has no free room.
            SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(m_Price);
            SingletonMonoBehaviour<StockManager>.Instance.AddPiece(m_PieceType, transform.position, false, false,
                false, !SingletonMonoBehaviour<StockManager>.Instance.RoomAvailable());
            // The slot is marked as bought in shop data before the save call, so
            // SaveProgressionShop records the purchase.
            SingletonMonoBehaviour<ChessDataManager>.Instance.ShopItemToBuy[m_Index] = true;
            Hide();
            // Listeners are notified after the slot has already been hidden.
            SingletonMonoBehaviour<PieceManager>.Instance.OnBuyPiece?.Invoke(m_PieceType);
            SingletonMonoBehaviour<SaveManager>.Instance.SaveProgressionShop();
        }

        public void Hide()
        {
            // After this, the slot's raycast target and Selectable are also switched off, so it
            // takes no further input.
            m_bought = true;
            m_LockButton.ErasePin();
            m_LockButton.gameObject.SetActive(false);
            m_Used = true;
            m_Explanation.DOKill();
            m_Explanation.localScale = Vector3.zero;
            m_Icon.enabled = false;
            m_TextPrice.text = "";
            m_PriceContainer.SetActive(false);
            // Every Outline and Shadow on this object is disabled, so no affordability cue remains
            // on the empty slot.
            Outline[] outlines = GetComponents<Outline>();
            foreach (var t in outlines)
            {
                t.enabled = false;
            }

            Shadow[] shadows = GetComponents<Shadow>();
            foreach (var t in shadows)
            {
                t.enabled = false;
            }

            // The background becomes black at 40% alpha to mark the slot as empty.
            Color backgroundColor = Color.black;
            backgroundColor.a = 0.4f;
            GetComponent<Image>().color = backgroundColor;
            GetComponent<Image>().raycastTarget = false;
            SetInteractability(false);
        }

        private void FeedbackCantBuy()
        {
            AudioManager.Play(AudioEvents.Cancel);
            m_Icon.transform.DOKill();
            // Resetting the icon position before shaking stops repeated shakes from drifting. The
            // shake lasts 0.2 s with strength 10 and fades out.
            m_Icon.transform.localPosition = Vector3.up * 3f;
            m_Icon.transform.DOShakePosition(0.2f, 10f, 100, 90f, false, true);
        }

        private void SetInteractability(bool active)
        {
            Selectable selectable = GetComponent<Selectable>();
            // Objects without a Selectable are left unchanged.
            if (selectable == null) return;
            selectable.interactable = active;
        }
    }
}
