/*
 * Shop entry for a one-time tile upgrade. Four serialized flags choose both the localization keys
 * shown on Start and the TileManager call made on purchase. They are tested in the order gold,
 * shield, benediction, hunter, so the first true flag wins, and with none set no text is loaded
 * and no tile effect applies. OnClick checks m_Used and the coin balance, then spends the price,
 * applies the effect, empties the icon and price, and hands over to tile placement.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class TileToBuy : MonoBehaviour
    {
        [SerializeField]
        private Image m_Icon;
        [SerializeField]
        private TMP_Text m_TextPrice;
        [SerializeField]
        private int m_Price = -1;
        /// <summary>
        /// Set once a purchase succeeds; it blocks further clicks and ShowExplanation.
        /// </summary>
        protected bool m_Used;

        [SerializeField]
        private bool m_IsShield;
        [SerializeField]
        private bool m_IsGold;
        [SerializeField]
        private bool m_IsBenediction;
        [SerializeField]
        private bool m_IsHunter;

        [SerializeField]
        protected Transform m_Explanation;

        [SerializeField]
        private TMP_Text m_Title;
        [SerializeField]
        private TMP_Text m_Description;

        private void Start()
        {
            InitializeText();
        }

        protected virtual void InitializeText()
        {
            JSONNode translation = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction();

            if (m_IsGold)
            {
                m_Title.text = translation["tile"]["gold"];
                m_Description.text = translation["tile"]["gold-description"];
            }
            else if (m_IsShield)
            {
                m_Title.text = translation["tile"]["shield"];
                m_Description.text = translation["tile"]["shield-description"];
            }
            else if (m_IsBenediction)
            {
                m_Title.text = translation["tile"]["benediction"];
                m_Description.text = translation["tile"]["benediction-description"];
            }
            else if (m_IsHunter)
            {
                m_Title.text = translation["tile"]["hunter"];
                m_Description.text = translation["tile"]["hunter-description"];
            }
            // Runs even when no flag is set, on whatever text the description already holds.
            m_Description.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(m_Description.text);

            // A price of 5 reads as $5.
            m_TextPrice.text = "$" + m_Price;
        }

        public virtual void ShowExplanation()
        {
            if (m_Used)
            {
                return;
            }
            m_Explanation.DOKill();
            m_Explanation.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// Has no m_Used check, so an open explanation can still close after the purchase.
        /// </summary>
        public virtual void HideExplanation()
        {
            m_Explanation.DOKill();
            m_Explanation.DOScale(Vector3.zero, 0.1f).SetEase(Ease.InBack);
        }

        public void OnClick()
        {
            if (m_Used)
            {
                return;
            }

            // Equality buys: with price 5, 4 coins only shake the icon, while 5 coins go through.
            if (SingletonMonoBehaviour<ChessDataManager>.Instance.Coins < m_Price)
            {
                FeedbackCantBuy();
                return;
            }
            // Marked used before any other effect, so any later click returns at the top.
            m_Used = true;
            SingletonMonoBehaviour<ChessDataManager>.Instance.HasBuySomething();
            SingletonMonoBehaviour<ChessDataManager>.Instance.DecreaseCoin(m_Price);

            if (m_IsGold)
            {
                SingletonMonoBehaviour<TileManager>.Instance.TileIsGold();
            }
            else if (m_IsShield)
            {
                SingletonMonoBehaviour<TileManager>.Instance.TileIsShield();
            }
            else if (m_IsBenediction)
            {
                SingletonMonoBehaviour<TileManager>.Instance.TileIsBenediction();
            }
            else if (m_IsHunter)
            {
                SingletonMonoBehaviour<TileManager>.Instance.TileIsHunter();
            }
            
            m_Icon.gameObject.SetActive(false);
            m_TextPrice.text = "";

            // Tile placement starts only after the coins are spent and the tile type is set.
            SingletonMonoBehaviour<GameManager>.Instance.TilePlacement();
        }

        protected void FeedbackCantBuy()
        {
            m_Icon.transform.DOKill();
            // The icon is snapped to 3 units up before shaking, so repeated shakes always start
            // from the same point.
            m_Icon.transform.localPosition = Vector3.up * 3f;
            m_Icon.transform.DOShakePosition(0.2f, 10f, 100);
        }
    }
}
