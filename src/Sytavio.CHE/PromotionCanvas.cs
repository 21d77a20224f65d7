/*
 * Builds and runs the promotion choice row. Each time PromotionCanvas is enabled, it destroys the
 * old buttons and creates five ButtonPromotion entries, or three when the RANDOM_PROMOTION strain
 * is active. Entries are given staggered pop-in delays, sounds and, under COSTLY_PROMOTION, coin
 * prices. Clicking an entry checks and spends coins, then calls PromotionManager.Promote. Every
 * entry listens to OnPromote and destroys itself on it, so one choice clears the whole row.
 * Separately, the disclaimer text fades in or out on the CEO gambit events, and the first created
 * entry is the target for controller selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    /// <summary>
    /// One promotion choice. Initialize must be called right after instantiation, because it sets
    /// the piece, the cost and the OnPromote subscription that later removes the button.
    /// </summary>
    public class ButtonPromotion : MonoBehaviour
    {
        [SerializeField] private Image m_Icon;
        [SerializeField] private Image m_ImageMovement;
        [SerializeField] private Transform m_MovementTransform;
        [SerializeField] private Transform m_Movement_HiddenPlace;
        [SerializeField] private Transform m_Movement_VisiblePlace;
        [SerializeField] private TMP_Text m_CostText;
        [SerializeField] private GameObject m_CostContainer;
        [SerializeField] private GameObject m_selectionTarget;
        
        private PieceType m_PieceType;
        /// <summary>
        /// Holds -1 until Initialize sets it. A cost of 0 means free, with no coin change.
        /// </summary>
        private int m_Cost = -1;
        private bool m_ShowPrice;

        public void Initialize(PieceType pieceType, float scaleWaitingTime, int cost, bool showPrice)
        {
            m_ShowPrice = showPrice;
            m_CostContainer.SetActive(m_ShowPrice);
            
            m_Cost = cost;
            // Subscribed once per Initialize call; DestroyEffect and OnDestroy both remove it, and
            // removing an absent handler does nothing.
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromote += DestroyEffect;

            // Starts at zero scale and grows to full size over 0.65 s after scaleWaitingTime,
            // which the canvas staggers per button.
            transform.localScale = Vector3.zero;
            m_PieceType = pieceType;
            m_Icon.sprite = SingletonMonoBehaviour<Library>.Instance.GetSprite(m_PieceType);
            transform.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutBack).SetDelay(scaleWaitingTime);
            
            m_ImageMovement.sprite = SingletonMonoBehaviour<Library>.Instance.GetPieceMovementVisual(pieceType);

            // Shows a dollar-prefixed amount, replaced by the localized "free" string when the
            // cost is 0.
            m_CostText.text = "$" + cost.ToString();
            if (cost == 0)
            {
                m_CostText.text = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["promotion"]["free"];
            }
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.OnPromote -= DestroyEffect;
            }
        }

        /// <summary>
        /// Called for every button when any one of them promotes, so the whole row disappears
        /// together.
        /// </summary>
        private void DestroyEffect()
        {
            SingletonMonoBehaviour<PromotionManager>.Instance.OnPromote -= DestroyEffect;

            Destroy(gameObject);
        }

        public void OnEnter()
        {
            // Killing first lets a quick enter/exit swap reverse the movement panel without two
            // tweens fighting.
            m_MovementTransform.DOKill();
            m_MovementTransform.DOLocalMove(m_Movement_VisiblePlace.localPosition, 0.25f).SetEase(Ease.OutBack);
        }

        public void OnExit()
        {
            m_MovementTransform.DOKill();
            m_MovementTransform.DOLocalMove(m_Movement_HiddenPlace.localPosition, 0.25f).SetEase(Ease.InBack);
        }

        public void OnClick()
        {
            // A cost above the current coins blocks the promotion. Equal coins are enough: 3 coins
            // buys a 3-cost piece.
            if (m_Cost > SingletonMonoBehaviour<ChessDataManager>.Instance.Coins)
            {
                FeedbackCantBuy();
                return;
            }
            
            // Free picks skip both the buy sound and the coin deduction but still promote.
            if (m_Cost > 0)
            {
                AudioManager.Play(AudioEvents.Buy, false, UnityEngine.Random.Range(0.9f, 1.1f));
                SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(m_Cost);
            }
            
            AudioManager.Play(AudioEvents.UI_Toggle, false, UnityEngine.Random.Range(0.9f, 1.1f));
            SingletonMonoBehaviour<PromotionManager>.Instance.Promote(m_PieceType);
        }

        private void FeedbackCantBuy()
        {
            AudioManager.Play(AudioEvents.Cancel);
            m_Icon.transform.DOKill();
            // Resets the icon to a fixed offset before shaking, so repeated failed clicks do not
            // drift the icon. The shake runs for 0.2 s with strength 10, vibrato 100 and
            // randomness 90, and fades out.
            m_Icon.transform.localPosition = Vector3.up * 3;
            m_Icon.transform.DOShakePosition(0.2f, 10, 100 , 90, false, true);
        }

        public void SetSelectedNavigation()
        {
            // Clearing first makes the EventSystem treat the target as newly selected, even if it
            // already was, so its selection events fire again.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(m_selectionTarget);
        }
    }

    /// <summary>
    /// The Apparition pass rebuilds the row on each enable, and the public Hide/Show methods scale
    /// the header and container for the visibility toggle.
    /// </summary>
    public class PromotionCanvas : MonoBehaviour
    {
        [HeaderAttribute("REFERENCES")] 
        [SerializeField] private Transform m_HeaderStartPlace;
        [SerializeField] private Transform m_HeaderEndPlace;
        [SerializeField] private Transform m_Header;
        [SerializeField] private Transform m_VisibilityButton;
        [SerializeField] private Transform m_Parent;
        [SerializeField] private RectTransform m_Container;

        [Space(5)]
        [SerializeField] private ButtonPromotion m_PromotionButtonInstance;
        [SerializeField] private PieceType[] m_PieceType;
        
        [Header("TEXT")]
        [SerializeField] private TMP_Text m_Title;
        [SerializeField] private TMP_Text m_Hide;
        [SerializeField] private TMP_Text m_DisclaimerText;

        /// <summary>
        /// Set to the first button created in Apparition, so it is null until the canvas has been
        /// enabled once.
        /// </summary>
        private ButtonPromotion _firstButtonToSelect;

        private void Start()
        {
            // Selling the CEO gambit shows the disclaimer and its appearance hides it.
            SingletonMonoBehaviour<PromotionManager>.Instance.OnSellCEOGambit += ShowDisclaimer;
            SingletonMonoBehaviour<PromotionManager>.Instance.OnCEOGambitAppear += HideDisclaimer;
        }

        private void OnDestroy()
        {
            if (SingletonMonoBehaviour<PromotionManager>.Instance)
            {
                SingletonMonoBehaviour<PromotionManager>.Instance.OnCEOGambitAppear -= HideDisclaimer;
                SingletonMonoBehaviour<PromotionManager>.Instance.OnSellCEOGambit -= ShowDisclaimer;
            }
        }

        private void ShowDisclaimer()
        {
            m_DisclaimerText.DOKill();
            m_DisclaimerText.DOFade(1, 0.3f);
        }
        
        private void HideDisclaimer()
        {
            m_DisclaimerText.DOKill();
            m_DisclaimerText.DOFade(0, 0.3f);
        }
        
        private void OnEnable()
        {
            Traduction();
            Apparition();
        }

        /// <summary>
        /// Forces the disclaimer fully transparent so the next enable starts hidden, whatever fade
        /// was running.
        /// </summary>
        private void OnDisable()
        {
            m_DisclaimerText.DOKill();
            Color disclaimerColor = m_DisclaimerText.color;
            disclaimerColor.a = 0;
            m_DisclaimerText.color = disclaimerColor;
        }

        private void Traduction()
        {
            m_Title.text = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["promotion"]["title"];
            m_Hide.text = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["hide"]["hide"];
            m_DisclaimerText.text = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["promotion"]["disclaimer"];

        }

        private void Apparition()
        {
            // Walks children from the end so indices stay valid while old buttons are queued for
            // destruction.
            for (int i = m_Parent.childCount - 1; i >= 0; i--) Destroy(m_Parent.GetChild(i).gameObject);
            m_VisibilityButton.transform.localScale = Vector3.zero;
            m_Header.localPosition = m_HeaderStartPlace.localPosition;
            // The container starts with zero width and widens to 1200 after a 1 s delay, revealing
            // the buttons as they pop in.
            m_Container.sizeDelta = new Vector2(0f, 300);
            
            float decal = 0;
            int index = 0;
            
            bool showPieceCost = SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.COSTLY_PROMOTION];
            List<int> indexes = new List<int>();
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.RANDOM_PROMOTION])
            {
                indexes = GenerateIndexes().ToList();
            }
            
            // Five picks normally. Under RANDOM_PROMOTION, three come from GenerateIndexes, which
            // returns exactly three values.
            int boundary = 5;
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.RANDOM_PROMOTION])
            {
                boundary = 3;
            }
            
            for (int i = 0; i < boundary; i++)
            {
                ButtonPromotion newEntry = Instantiate(m_PromotionButtonInstance, m_Parent);
                if (i == 0) _firstButtonToSelect = newEntry;

                PieceType pieceType = PieceType.NONE;
                if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.RANDOM_PROMOTION])
                {
                    // Random mode casts the generated integers straight to PieceType. Otherwise
                    // m_PieceType must hold at least five entries.
                    pieceType = (PieceType)indexes[i];
                }
                else
                {
                    pieceType = m_PieceType[index];
                }

                int cost = 0;
                if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.COSTLY_PROMOTION])
                {
                    // Cost is looked up only under COSTLY_PROMOTION; otherwise every entry is
                    // free.
                    cost = SingletonMonoBehaviour<Library>.Instance.PromotionCostPerPiece[pieceType];
                }
                
                // The delay grows by 0.05 per entry: button 0 pops at 1.65 s and button 4 at 1.85
                // s. The same value is passed to AudioManager.Play so each sound matches its
                // button.
                newEntry.Initialize(pieceType, 1.65f + decal, cost, showPieceCost);
                AudioEvents audioEvent = AudioEvents.Apparition;
                // In both modes the sound is keyed on the serialized m_PieceType entry at this
                // index. Any type outside the six cases listed throws.
                switch (m_PieceType[index])
                {
                    case PieceType.PAWN:
                        audioEvent = AudioEvents.Shop_Gambit_Common;
                        break;
                    case PieceType.ROOK:
                        audioEvent = AudioEvents.Shop_Gambit_Rare;
                        break;
                    case PieceType.KNIGHT:
                        audioEvent = AudioEvents.Shop_Gambit_Epic;
                        break;
                    case PieceType.BISHOP:
                        audioEvent = AudioEvents.Shop_Gambit_Rare;
                        break;
                    case PieceType.QUEEN:
                        audioEvent = AudioEvents.Shop_Gambit_Legendary;
                        break;
                    case PieceType.KING:
                        audioEvent = AudioEvents.Shop_Gambit_Epic;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                AudioManager.Play(audioEvent, false, null, null, 0f, 1.65f + decal);
                decal += 0.05f;
                index++;
            }
            
            m_Header.DOLocalMove(m_HeaderEndPlace.localPosition, 0.65f).SetEase(Ease.OutBack);
            m_Container.DOSizeDelta(new Vector2(1200f, 300f), 0.65f).SetEase(Ease.OutBack).SetDelay(1f);

            // The disclaimer fades in after 2 s only when the CEO gambit is not already activated,
            // together with the visibility button.
            if (!SingletonMonoBehaviour<PromotionManager>.Instance.CEOGambitActivated)
            {
                m_DisclaimerText.DOKill();
                m_DisclaimerText.DOFade(1, 0.65f).SetDelay(2);
            }
            m_VisibilityButton.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).SetDelay(2);
        }

        /// <summary>
        /// Builds three values: the first is fixed, the second comes from the "PROMOTION_CANVAS"
        /// random stream with arguments 0 and 5, and the third from the same stream with arguments
        /// 1 and 5.
        /// </summary>
        private int[] GenerateIndexes()
        {
            int[] result = new int[3];
            result[0] = 5;
            result[1] = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("PROMOTION_CANVAS", 0, 5);
            // Rerolls until the third value differs from the second, so those two slots never show
            // the same piece.
            do
            {
                result[2] = SingletonMonoBehaviour<ChessDataManager>.Instance.GetRandomOccurrence("PROMOTION_CANVAS", 1, 5);
            } while (result[2] == result[1]);

            return result;
        }

        public void HideUIForVisibility()
        {
            // Killing the container's tweens also stops the delayed width growth if the player
            // hides during the intro.
            m_Container.DOKill();
            m_Header.DOKill();
            m_Header.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack);
            m_Container.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack);
        }

        public void ShowForVisibility()
        {
            m_Container.DOKill();
            m_Header.DOKill();
            m_Container.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            m_Header.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// Selects the first created button. Apparition must have run, or _firstButtonToSelect is
        /// still null.
        /// </summary>
        public void OnLayerSelected()
        {
            SelectFirstPiece();
        }

        private void SelectFirstPiece()
        {
            _firstButtonToSelect.SetSelectedNavigation();
        }
    }
}
