/*
 * Drives the pop-up panel that describes a gambit. Start finds the GambitBehaviour in the parent
 * chain, fills the title, description and rarity text from the translation tree, and tints the
 * rarity frame. Show and Hide open and close the panel with DOTween animations, and m_IsShowing
 * makes repeated calls do nothing. Start must run before Show or Hide, because both read m_Gambit.
 * Subclasses replace only the price text or the description, and they rely on Traduction being
 * virtual so that Start and language changes reach their overrides.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class GambitInfo : BaseInfos
    {
        /// <summary>
        /// Set in Start from the nearest GambitBehaviour in the parent chain; Traduction, GetPrice,
        /// Show and Hide all read its Info.
        /// </summary>
        protected GambitBehaviour m_Gambit;

        [SerializeField]
        protected TMP_Text m_TextTitle = null;
        [SerializeField]
        protected TMP_Text m_TextDescription = null;
        [SerializeField]
        protected TMP_Text m_TextRarity = null;
        [SerializeField]
        protected Image m_RarityContainer = null;
        [SerializeField]
        protected Outline m_OutlineRarity = null;
        [SerializeField]
        protected Transform m_SellContainer = null;
        [SerializeField]
        protected Canvas m_Canvas = null;

        // Explanation
        [SerializeField]
        protected GameObject m_Info_Golden = null;
        [SerializeField]
        protected GameObject m_Info_Bless = null;
        [SerializeField]
        protected GameObject m_Info_Protect = null;
        [SerializeField]
        protected GameObject m_Info_Trap = null;
        [SerializeField]
        protected GameObject m_Info_Phantom = null;
        [SerializeField]
        protected GameObject m_Info_Promotion = null;
        [SerializeField]
        protected GameObject m_Info_Wait = null;
        [SerializeField]
        protected GameObject m_Info_GoldenTile = null;
        [SerializeField]
        protected GameObject m_Info_BlessTile = null;
        [SerializeField]
        protected GameObject m_Info_ProtectTile = null;
        [SerializeField]
        protected GameObject m_Info_TrapTile = null;
        [SerializeField]
        protected GameObject m_Info_PhantomTile = null;
        [SerializeField]
        protected GameObject m_Info_Land = null;
        [SerializeField]
        protected GameObject m_Info_ConsideredAs = null;

        /// <summary>
        /// Rebuilt at the end of Show, after the explanation panels are toggled; a null array is
        /// tolerated by the check there.
        /// </summary>
        [SerializeField]
        protected AutoLayoutRebuilder[] m_Rebuilders;

        [Space(5)]
        [SerializeField]
        protected GambitMedalFeedback m_MedalFeedback = null;
        #region BaseMethods
        protected virtual void Start()
        {
            // Must come first, because Traduction and the rarity lookup below both read
            // m_Gambit.Info.
            m_Gambit = GetComponentInParent<GambitBehaviour>();
            Traduction();
            // The gambit's rarity indexes Library's ColorPerRarity table; the main colour fills
            // the rarity frame and the secondary colour goes to the outline.
            RarityColor rarityColor = Library.Instance.ColorPerRarity[m_Gambit.Info.Rarity];
            m_RarityContainer.color = rarityColor.MainColor;
            m_OutlineRarity.effectColor = rarityColor.SecondaryColor;
            // Subscribed after the first Traduction call, so later language switches re-run it;
            // because Traduction is virtual, subclass overrides run here too.
            LocalizationManager.Instance.OnChangeLanguage += Traduction;
        }

        protected virtual void OnDestroy()
        {
            // Unsubscribes only while the manager instance still tests as present.
            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= Traduction;
            }
        }
        #endregion

        #region Traduction

        protected override void Traduction()
        {
            JSONNode node = LocalizationManager.Instance.GetTraduction();
            // Title, description and rarity are looked up in the gambit and rarity sections, keyed
            // by the Info's name, its description and the rarity's name; only the description goes
            // through RewriteDescription.
            m_TextTitle.text = node["gambit"][m_Gambit.Info.GambitName];
            m_TextDescription.text = LocalizationManager.Instance.RewriteDescription(node["gambit"][m_Gambit.Info.GambitDescription]);
            m_TextRarity.text = node["rarity"][Library.Instance.ColorPerRarity[m_Gambit.Info.Rarity].RarityName];

            // Runs after the gambit fields are filled; subclasses call this whole method first and
            // then overwrite the description.
            base.Traduction();
        }

        #endregion

        #region Info Method

        /// <summary>
        /// Each of the 14 explanation panels is active exactly when its matching Show flag on the
        /// gambit's Info is true, so several can be visible at once.
        /// </summary>
        private void ActivateCorrectExplanation()
        {
            m_Info_Golden.SetActive(m_Gambit.Info.ShowGolden);
            m_Info_Bless.SetActive(m_Gambit.Info.ShowBless);
            m_Info_Protect.SetActive(m_Gambit.Info.ShowProtect);
            m_Info_Trap.SetActive(m_Gambit.Info.ShowTrap);
            m_Info_Promotion.SetActive(m_Gambit.Info.ShowPromotion);
            m_Info_Wait.SetActive(m_Gambit.Info.ShowWait);
            m_Info_GoldenTile.SetActive(m_Gambit.Info.ShowGoldenTile);
            m_Info_BlessTile.SetActive(m_Gambit.Info.ShowBlessedTile);
            m_Info_ProtectTile.SetActive(m_Gambit.Info.ShowProtectedTile);
            m_Info_TrapTile.SetActive(m_Gambit.Info.ShowTrapTile);
            m_Info_PhantomTile.SetActive(m_Gambit.Info.ShowPhantomTile);
            m_Info_Phantom.SetActive(m_Gambit.Info.ShowPhantom);
            m_Info_Land.SetActive(m_Gambit.Info.ShowLanding);
            m_Info_ConsideredAs.SetActive(m_Gambit.Info.ShowConsideredAs);
        }

        /// <summary>
        /// Hide calls this, so explanation panels are only visible while the panel is shown.
        /// </summary>
        private void DisableAll()
        {
            m_Info_Golden.SetActive(false);
            m_Info_Bless.SetActive(false);
            m_Info_Protect.SetActive(false);
            m_Info_Trap.SetActive(false);
            m_Info_Promotion.SetActive(false);
            m_Info_Wait.SetActive(false);
            m_Info_GoldenTile.SetActive(false);
            m_Info_BlessTile.SetActive(false);
            m_Info_ProtectTile.SetActive(false);
            m_Info_TrapTile.SetActive(false);
            m_Info_PhantomTile.SetActive(false);
            m_Info_Phantom.SetActive(false);
            m_Info_Land.SetActive(false);
            m_Info_ConsideredAs.SetActive(false);
        }

        #endregion

        #region AbstractMethods

        protected override string GetPrice()
        {
            // The string handed to RewriteDescription is a markup prefix, a dollar sign and
            // SellManager's sell price; for a sell price of 4 it ends in "$4".
            return LocalizationManager.Instance.RewriteDescription("<color=*>$" + SellManager.Instance.GetSellPriceGambit(m_Gambit.Info).ToString());
        }

        public override void Show()
        {
            if (m_IsShowing)
            {
                return;
            }
            // The medal feedback is only enabled and initialized once the saved win counter is
            // above zero.
            if (DataManager.Instance.Data.WinCounter > 0)
            {
                m_MedalFeedback.gameObject.SetActive(true);
                m_MedalFeedback.Initialize(m_Gambit.Info);
            }
            Traduction();
            // The canvas sorts at 132 during the GACHAPON state and at 112 otherwise; Hide drops
            // it to 5.
            m_Canvas.sortingOrder = GameManager.Instance.CurrentState == State.GACHAPON ? 132 : 112;

            m_Gambit.SetVisualOnFirstPlace();

            // Set before the tutorial check below, so the panel counts as shown, and Hide can
            // close it, even when Show stops early.
            m_IsShowing = true;
            m_Container.DOKill();
            m_Container.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutExpo);
            // The container starts tilted 15 degrees about Z and eases upright over 0.65 s while
            // it scales to full size over 0.25 s.
            m_Container.localRotation = Quaternion.Euler(Vector3.forward * 15);
            m_Container.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutExpo);

            // Until the tutorial flag is set, the panel appears without the sell container, the
            // price, the explanation panels or the layout rebuild.
            if (!ChessDataManager.Instance.TutorialDonePlaytest)
            {
                return;
            }
            m_SellContainer.DOKill();
            m_SellContainer.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutExpo);

            m_TextCost.text = GetPrice();
            ActivateCorrectExplanation();
            if (m_Rebuilders != null)
            {
                foreach (AutoLayoutRebuilder layout in m_Rebuilders)
                {
                    layout.RebuildLayout();
                }
            }
        }

        [ContextMenu("HIDE")]
        public override void Hide()
        {
            if (!m_IsShowing)
                return;

            m_Gambit.SellFillController.Value = 0;
            m_Canvas.sortingOrder = 5;

            m_Gambit.SetVisualOnDefault();

            m_IsShowing = false;
            m_Container.DOKill();
            m_Container.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InExpo);

            m_SellContainer.DOKill();
            // The sell container collapses on Y only, and Show scales it back to one.
            m_SellContainer.DOScale(new Vector3(1, 0, 1), 0.15f);
            DisableAll();
        }
        #endregion
    }
}
