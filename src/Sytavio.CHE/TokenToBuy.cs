/*
 * Shop token that, once bought, spends coins and opens one of three minigames chosen by TokenType:
 * gachapon, wheel or pachinko. Start subscribes ComputePrice to shop and coin events and
 * Traduction to language changes, so the price, price colour and texts follow the game state.
 * OnDestroy undoes these subscriptions. Hover tweens are guarded by m_Shown and m_Used. A purchase
 * passes the tutorial, right-click, used and coin checks, spends the price and starts the
 * minigame. It then greys the token out through Hide, records the slot in ShopTokenToBuy by
 * sibling index and saves the shop progression.
 */
using System;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class TokenToBuy : MonoBehaviour
    {
        [Header("SETTINGS")]
        [SerializeField] private Image m_RaycastImage;
        /// <summary>
        /// Overwritten from m_DefaultPrice by ComputePrice, so the serialized value only matters
        /// before Start.
        /// </summary>
        [SerializeField] private int m_Price = -1;
        /// <summary>
        /// Replaced by the sibling index in Start and used as the slot in ShopTokenToBuy, so
        /// sibling order decides which slot a token marks.
        /// </summary>
        [SerializeField] private int m_Index = -1;
        [SerializeField] private int m_DefaultPrice = -1;
        [SerializeField] private TokenType m_TokenType;
        /// <summary>
        /// Passed as the count for the wheel or pachinko; the gambit branch ignores it.
        /// </summary>
        [SerializeField] private int m_WheelCount = 1;

        [Header("REFERENCES")]
        [SerializeField] private Image m_Icon;
        [SerializeField] private TMP_Text m_TextPrice;
        [SerializeField] private GameObject m_PriceContainer;

        [Header("TEXTS")]
        [SerializeField] private string m_TitleText;
        [SerializeField] private string m_ExplanationText;
        [SerializeField] protected Transform m_Explanation;
        [SerializeField] private TMP_Text m_Title;
        [SerializeField] private TMP_Text m_Description;
        [SerializeField] protected Shadow m_Shadow;
        
        protected bool m_Used;
        /// <summary>
        /// True while the hover scale and explanation are shown; it makes ShowExplanation and
        /// HideExplanation each act only once per hover.
        /// </summary>
        protected bool m_Shown;

        public bool Used => m_Used;
        public TokenType TokenType { get => m_TokenType; set => m_TokenType = value; }

        private void Start()
        {
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopAppear += ComputePrice;
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopSold += ComputePrice;
            
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased += ComputePrice;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinDecreased += ComputePrice;
            
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Traduction;

            InitializeText();
            m_Index = transform.GetSiblingIndex();
        }
        
        private void OnDestroy()
        {
            // Unity's bool check skips unsubscribing from a manager that is already destroyed. The
            // ChessDataManager events are only unsubscribed when SellManager still exists.
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Traduction;

            if (!SingletonMonoBehaviour<SellManager>.Instance)
                return;
            
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopAppear -= ComputePrice;
            SingletonMonoBehaviour<SellManager>.Instance.OnCardShopSold -= ComputePrice;
            
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinIncreased -= ComputePrice;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnCoinDecreased -= ComputePrice;
        }

        protected virtual void InitializeText()
        {
            Traduction();
            
            ComputePrice();
        }
        
        private void Traduction()
        {
            JSONNode translation = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();
            
            // The serialized strings pick the keys under the gachapon section.
            m_Title.text = translation["gachapon"][m_TitleText];
            m_Description.text = translation["gachapon"][m_ExplanationText];
            m_Description.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(m_Description.text);
        }
        
        private void ComputePrice()
        {
            // SellManager.GetPrice turns the default price into the current one, and the label and
            // its colour are refreshed with it.
            m_Price = SingletonMonoBehaviour<SellManager>.Instance.GetPrice(m_DefaultPrice);
            m_TextPrice.text = "$" + m_Price;
            ChangePriceColor();
        }
        
        private void ChangePriceColor()
        {
            // Only a price above the balance counts as unaffordable, the same rule as in OnClick:
            // with price 5 and 5 coins, the buy colour, shadow and white icon are used.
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

        public virtual void ShowExplanation()
        {
            if (m_Used)
            {
                return;
            }
            if (m_Shown)
            {
                return;
            }
            m_Shown = true;
            // Negative raycast padding grows the hit area by 20 units on each side while shown;
            // HideExplanation sets it back to zero.
            m_RaycastImage.raycastPadding = Vector4.one * -20f;
            transform.DOKill();

            // Scale is reset to 1 before the tween, so an interrupted hide does not change where
            // the grow starts.
            transform.localScale = Vector3.one;
            transform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.OutBack);
            Module.Audio.AudioManager.Play(Audio.AudioEvents.UI_MouseOver, pitch: Random.Range(1f, 1.1f));


            m_Explanation.DOKill();
            // The explanation starts tilted 15 degrees about z and settles to 0 over 0.65 s while
            // growing to 0.8 scale.
            m_Explanation.localRotation = Quaternion.Euler(Vector3.forward * 15f);
            m_Explanation.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
            m_Explanation.DOScale(Vector3.one * 0.8f, 0.3f).SetEase(Ease.OutBack);
        }

        public virtual void HideExplanation()
        {
            if (m_Used)
            {
                return;
            }
            // Only a shown token shrinks back. A used token also returns here, since Hide has
            // already zeroed its explanation.
            if (!m_Shown)
            {
                return;
            }
            m_RaycastImage.raycastPadding = Vector4.zero;

            m_Shown = false;
            transform.DOKill();

            transform.localScale = Vector3.one * 1.2f;
            transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack);

            m_Explanation.DOKill();
            m_Explanation.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InBack);
        }

        public void OnClick()
        {
            // Clicks do nothing until the tutorial flag is set.
            if (!SingletonMonoBehaviour<ChessDataManager>.Instance.TutorialDonePlaytest)
            {
                return;
            }
            
            // Ignores the click in the frame the right mouse button is released.
            if(Input.GetMouseButtonUp(1))
                return;
            
            if (m_Used)
            {
                return;
            }

            // With price 6 and 5 coins this plays Cancel and shakes the icon without spending
            // anything.
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.Coins < m_Price)
            {
                FeedbackCantBuy();
                return;
            }
            SingletonMonoBehaviour<ChessDataManager>.Instance.HasBuySomething();
            
            SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(m_Price);
            Module.Audio.AudioManager.Play(Audio.AudioEvents.Buy, pitch: Random.Range(0.9f, 1.1f));

            // Each branch sets up the interface and switches the game manager to the minigame. It
            // writes the matching run state into DataManager data, plus the count for the wheel
            // and pachinko.
            switch (m_TokenType)
            {
                case TokenType.GAMBIT:
                    
                    SingletonMonoBehaviour<InterfaceManager>.Instance.InitializeGachapon();
                    SingletonMonoBehaviour<GameManager>.Instance.Gachapon();
                    
                    DataManager.Instance.Data.CurrentRunState = State.GACHAPON;
                    break;
                case TokenType.CHESS_PIECE:
                    
                    SingletonMonoBehaviour<InterfaceManager>.Instance.InitializeWheel(m_WheelCount);
                    SingletonMonoBehaviour<GameManager>.Instance.WheelGame();
                    
                    DataManager.Instance.Data.WheelCount = m_WheelCount;
                    DataManager.Instance.Data.CurrentRunState = State.WHEEL_GAME;
                    break;
                case TokenType.TILE:
                    
                    SingletonMonoBehaviour<InterfaceManager>.Instance.InitializePachinko(m_WheelCount);
                    SingletonMonoBehaviour<GameManager>.Instance.PachinkoGame();
                    
                    DataManager.Instance.Data.PachinkoCount = m_WheelCount;
                    DataManager.Instance.Data.CurrentRunState = State.PACHINKO;
                    break;
                default:
                    // Any other TokenType value throws here, after the coins were already spent.
                    throw new ArgumentOutOfRangeException();
            }
            
            Hide();
            // m_Index comes from the sibling index taken in Start.
            SingletonMonoBehaviour<ChessDataManager>.Instance.ShopTokenToBuy[m_Index] = true;
            SingletonMonoBehaviour<ChessDataManager>.Instance.OnTokenBuy?.Invoke(TokenType);
            SingletonMonoBehaviour<SaveManager>.Instance.SaveProgressionShop();
        }

        /// <summary>
        /// Marks the token used and turns it into a dark, half-transparent slot that neither
        /// receives raycasts nor can be selected. The explanation is hidden at once rather than
        /// tweened.
        /// </summary>
        public void Hide()
        {
            m_Used = true;

            m_Explanation.DOKill();
            m_Explanation.localScale = Vector3.zero;
            
            m_Icon.gameObject.SetActive(false);
            m_TextPrice.text = "";
            m_PriceContainer.SetActive(false);
            
            // Outline derives from Shadow, so the second loop also covers outlines. Together the
            // loops switch off every border effect on this object, including m_Shadow when it sits
            // here.
            foreach (var component in GetComponents<Outline>())
            {
                component.enabled = false;
            }
            foreach (var component in GetComponents<Shadow>())
            {
                component.enabled = false;
            }

            var color = Color.black;
            // Black at 0.4 alpha marks the slot as bought.
            color.a = 0.4f;
            GetComponent<Image>().color = color;
            GetComponent<Image>().raycastTarget = false;
            
            SetInteractability(false); 
        }

        protected void FeedbackCantBuy()
        {
            Module.Audio.AudioManager.Play(Audio.AudioEvents.Cancel);
            m_Icon.transform.DOKill();
            // The icon is snapped to 3 units up first, so every shake starts from the same point.
            m_Icon.transform.localPosition = Vector3.up * 3f;
            m_Icon.transform.DOShakePosition(0.2f, 10f, 100);
        }
        
        private void SetInteractability(bool active)
        {
            var s = GetComponent<Selectable>();

            // A token without a Selectable keeps only the raycast block set in Hide.
            if (s == null)
            {
                return;
            }
            s.interactable = active;
        }
    }
}
