/*
 * Drives one gambit card on a pick screen. Initialize binds an SO_Gambit and fills the title,
 * description, icons and sell price, and Appear pops the card in. ShowExplanation and
 * HideExplanation toggle the keyword panels that the gambit's flags ask for. A left click sells
 * the gambit for coins, and a right click spawns its GambitBehaviour prefab into the next gambit
 * place. Both clicks check the owning ChoiceApparition's CanSelect flag and this card's m_Used
 * flag, set both so no further click acts, and close the apparition half a second later. Language
 * changes rerun the text filling through an event subscribed in Start.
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
using static UnityEngine.Random;
using Random = UnityEngine.Random;

namespace Sytavio.CHE
{
    public class ChoiceBehaviour : BaseChoiceBehaviour
    {
        //----------------------------------------------------------

        private SO_Gambit m_Gambit;
        /// <summary>
        /// Owning pick screen, supplied by SetUpEvent. It must be set before a click, since both
        /// click handlers read and clear its CanSelect flag and call its Close.
        /// </summary>
        private ChoiceApparition m_ChoiceApparition;

        /// <summary>
        /// Reset by Initialize each time a gambit is bound.
        /// </summary>
        [SerializeField] private ChoiceInfoMover m_ChoiceMover;

        /// <summary>
        /// Keyword panels, one per Show flag on SO_Gambit. ActivateCorrectExplanation turns on the
        /// matching ones and DisableAll turns off all fourteen.
        /// </summary>
        [SerializeField] private GameObject m_GoldenExplanation;
        [SerializeField] private GameObject m_BlessExplanation;
        [SerializeField] private GameObject m_ProtectionExplanation;
        [SerializeField] private GameObject m_TrapExplanation;
        [SerializeField] private GameObject m_PhantomExplanation;
        [SerializeField] private GameObject m_WaitExplanation;
        [SerializeField] private GameObject m_PromotionExplanation;
        [SerializeField] private GameObject m_GoldenTileExplanation;
        [SerializeField] private GameObject m_BlessTileExplanation;
        [SerializeField] private GameObject m_ProtectTileExplanation;
        [SerializeField] private GameObject m_TrapTileExplanation;
        [SerializeField] private GameObject m_PhantomTileExplanation;
        [SerializeField] private GameObject m_LandExplanation;
        [SerializeField] private GameObject m_ConsideredAs;

        /// <summary>
        /// Only shown once the saved win counter is above zero, see ShowExplanation.
        /// </summary>
        [SerializeField] protected GambitMedalFeedback m_MedalFeedback;
        
        //----------------------------------------------------------

        private void Start()
        {
            // Refreshes title, description and price text whenever the language changes; removed
            // again in OnDestroy.
            LocalizationManager.Instance.OnChangeLanguage += Traduction;
        }

        private void OnDestroy()
        {
            // The manager may already be gone when this card is destroyed, so the unsubscribe is
            // skipped then.
            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= Traduction;
            }
        }

        //----------------------------------------------------------

        public void SetUpEvent(ChoiceApparition choiceApparition)
        {
            m_ChoiceApparition = choiceApparition;
        }

        /// <summary>
        /// The card starts at zero scale and grows to full size over 0.6 s after delay, while the
        /// white highlight copy of the icon fades out from 0.5 s after delay, so the flash overlaps
        /// the end of the growth.
        /// </summary>
        public override void Appear(float delay)
        {
            transform.localScale = Vector3.zero;
            m_IconHighlight.color = Color.white;
            transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack).SetDelay(delay);
            m_IconHighlight.DOFade(0, 0.6f).SetDelay(0.5f + delay);

            // Any running tween is killed first, otherwise a leftover collapse from an earlier
            // sale would override the reset to m_DefaultScale.
            m_SellContainer.DOKill();
            m_SellContainer.localScale = m_DefaultScale;

            // The price is rebuilt here as well as in Traduction so it matches the sell price at
            // the moment the card appears.
            m_TextPrice.text = LocalizationManager.Instance.RewriteDescription("<color=*>$" +
                SellManager.Instance.GetSellPriceGambit(m_Gambit));
            m_TextSell.text = LocalizationManager.Instance.GetTraduction()["utils"]["sell-explanation"];

            // Every card starts with its keyword panels closed.
            HideExplanation();
        }

        /// <summary>
        /// Each panel mirrors one flag of the bound gambit, so a gambit with only ShowBless and
        /// ShowTrap set shows exactly those two panels.
        /// </summary>
        private void ActivateCorrectExplanation()
        {
            m_GoldenExplanation.SetActive(m_Gambit.ShowGolden);
            m_BlessExplanation.SetActive(m_Gambit.ShowBless);
            m_ProtectionExplanation.SetActive(m_Gambit.ShowProtect);
            m_TrapExplanation.SetActive(m_Gambit.ShowTrap);
            m_PhantomExplanation.SetActive(m_Gambit.ShowPhantom);
            m_PromotionExplanation.SetActive(m_Gambit.ShowPromotion);
            m_WaitExplanation.SetActive(m_Gambit.ShowWait);
            m_GoldenTileExplanation.SetActive(m_Gambit.ShowGoldenTile);
            m_BlessTileExplanation.SetActive(m_Gambit.ShowBlessedTile);
            m_ProtectTileExplanation.SetActive(m_Gambit.ShowProtectedTile);
            m_TrapTileExplanation.SetActive(m_Gambit.ShowTrapTile);
            m_LandExplanation.SetActive(m_Gambit.ShowLanding);
            m_PhantomTileExplanation.SetActive(m_Gambit.ShowPhantomTile);
            m_ConsideredAs.SetActive(m_Gambit.ShowConsideredAs);
        }
        
        private void DisableAll()
        {
            m_GoldenExplanation.SetActive(false);
            m_BlessExplanation.SetActive(false);
            m_ProtectionExplanation.SetActive(false);
            m_TrapExplanation.SetActive(false);
            m_PhantomExplanation.SetActive(false);
            m_PromotionExplanation.SetActive(false);
            m_WaitExplanation.SetActive(false);
            m_GoldenTileExplanation.SetActive(false);
            m_BlessTileExplanation.SetActive(false);
            m_ProtectTileExplanation.SetActive(false);
            m_TrapTileExplanation.SetActive(false);
            m_PhantomTileExplanation.SetActive(false);
            m_LandExplanation.SetActive(false);
            m_ConsideredAs.SetActive(false);
        }

        /// <summary>
        /// Base handling runs first and the panels are picked next. The layouts are rebuilt last so
        /// their size takes in the panels and medal feedback just enabled.
        /// </summary>
        public override void ShowExplanation()
        {
            base.ShowExplanation();
            
            ActivateCorrectExplanation();
            
            // With WinCounter at zero the medal feedback is left in whatever state it already had.
            if (DataManager.Instance.Data.WinCounter > 0)
            {
                m_MedalFeedback.gameObject.SetActive(true);
                m_MedalFeedback.Initialize(m_Gambit);
            }
            
            foreach (var layout in m_Rebuilder)
            {
                layout.RebuildLayout();
            }
        }

        /// <summary>
        /// Every panel is turned off regardless of flags, so the next ShowExplanation starts from a
        /// blank set.
        /// </summary>
        public override void HideExplanation()
        {
            base.HideExplanation();
            DisableAll();
        }

        /// <summary>
        /// Resets the card for reuse: both icon images take the gambit visual, the icon is shown
        /// again and m_Used is cleared so clicks are accepted.
        /// </summary>
        public void Initialize(SO_Gambit gambit)
        {
            m_Gambit = gambit;
            Traduction();
            m_Icon.sprite = m_Gambit.GambitVisual;
            m_IconHighlight.sprite = m_Gambit.GambitVisual;
            m_Icon.gameObject.SetActive(true);
            m_Used = false;
            m_ChoiceMover.Initialize();
        }

        private void Traduction()
        {
            var traduction = LocalizationManager.Instance.GetTraduction();
            m_Title.text = traduction["gambit"][m_Gambit.GambitName];
            
            // These three gambits get their description from Library methods. Every other gambit
            // looks up its GambitDescription key in the "gambit" table.
            if (m_Gambit.GambitName.Equals("copycat_name"))
            {
                m_Description.text = Library.Instance.CopyCatDescription();
            }
            else if (m_Gambit.GambitName.Equals("dragon-egg_name"))
            {
                m_Description.text = Library.Instance.DragonEggDescription();
            }
            else if (m_Gambit.GambitName.Equals("eugenics_name"))
            {
                m_Description.text = Library.Instance.EugenicsDescription();
            }
            else
            {
                m_Description.text = traduction["gambit"][m_Gambit.GambitDescription];
            }
            
            // Only the finish line gambit moves the sell container, to x = -20; other gambits
            // leave it where it currently is.
            if (m_Gambit.GambitName.Equals("finish_line_name"))
            {
                var localPosition = m_SellContainer.transform.localPosition;
                localPosition.x = -20;
                m_SellContainer.transform.localPosition = localPosition;
            }

            // Table text and Library text both pass through RewriteDescription.
            m_Description.text = LocalizationManager.Instance.RewriteDescription(m_Description.text);

            m_TextPrice.text = LocalizationManager.Instance.RewriteDescription("<color=*>$" +
                SellManager.Instance.GetSellPriceGambit(m_Gambit));
            m_TextSell.text = traduction["utils"]["sell-explanation"];
        }

        //----------------------------------------------------------

        public override void OnClick()
        {
        }

        /// <summary>
        /// Sells the gambit: after the guards, the card is locked, the apparition's selection is
        /// disabled, the icon is hidden and the sell container collapses to zero. Then the sell
        /// price is credited and a money animation is spawned from this card.
        /// </summary>
        public override void LeftClick()
        {
            // Sell
            if (!m_ChoiceApparition.CanSelect) return;
            if (m_Used) return;

            // If can't buy
            if (GambitManager.Instance.IsFull())
            {
                SpawnCantSellEffect();
                FeedbackCantBuy();
                return;
            }

            // Set before the tutorial event and the coin credit, so a repeated click during the
            // 0.5 s before Close stops at the guards.
            m_Used = true;
            m_ChoiceApparition.CanSelect = false;

            // On pick example gambit -> For tutorial
            ChessDataManager.Instance.OnPickGachaponGambit?.Invoke();
            
            m_Icon.gameObject.SetActive(false);

            // Sell animation
            m_SellContainer.DOKill();
            m_SellContainer.localScale = Vector3.zero;

            var price = SellManager.Instance.GetSellPriceGambit(m_Gambit);

            ChessDataManager.Instance.IncreaseCoin(price);
            MoneyAnimationManager.Instance.SpawnMoney(transform, price);
            
            // Close is delayed 0.5 s so the collapse and money animations play first; nameof keeps
            // the Invoke string in step with the method name.
            Invoke(nameof(Close), 0.5f);
        }

        /// <summary>
        /// Takes the gambit into the slot returned by GetGambitPlace, with the same guards as
        /// LeftClick.
        /// </summary>
        public override void RightClick()
        {
            if (!m_ChoiceApparition.CanSelect) return;
            if (m_Used) return;

            // If can't buy
            if (GambitManager.Instance.IsFull())
            {
                SpawnCantTakeEffect_Gambit();
                FeedbackCantBuy();
                return;
            }

            m_Used = true;

            // Pitch varies randomly between 1 and 1.1 so repeated takes do not sound identical.
            AudioManager.Play(AudioEvents.TakePiece, pitch: Random.Range(1f, 1.1f));

            m_Icon.gameObject.SetActive(false);
            m_SellContainer.DOKill();

            m_SellContainer.DOScale(m_DefaultScale, 0.3f).SetEase(Ease.OutBack);

            GambitPlaceBehaviour gambitPlace = GambitManager.Instance.GetGambitPlace();
            // The prefab is found by position: the gambit's index in GambitsInfo picks the prefab
            // at the same index in Gambits, so both lists must keep the same order.
            GambitBehaviour gambit =
                Instantiate(GambitLibrary.Instance.Gambits[
                        GambitLibrary.Instance.GambitsInfo.IndexOf(m_Gambit)], transform.position, Quaternion.identity, gambitPlace.GambitParent);
            // The spawned gambit becomes the slot's current gambit, scales up from zero over 0.3 s
            // and then moves to local position (0, 0, -1).
            gambitPlace.CurrentGambit = gambit;
            gambit.transform.localScale = Vector3.zero;
            gambit.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            gambit.transform.DOLocalMove(Vector3.forward * -1, 0.2f).SetDelay(0.3f);
            
            m_ChoiceApparition.CanSelect = false;
            HideExplanation();
            m_ChoiceApparition.HideEye();

            // Take gambit
            if (m_Gambit.Rarity == Rarity.LEGENDARY)
            {
                ChessDataManager.Instance.OnGetLegendaryInGachapon?.Invoke();
            }

            Invoke(nameof(Close), 0.5f);
        }

        /// <summary>
        /// Invoked by name, after a delay, from both click handlers.
        /// </summary>
        private void Close()
        {
            m_ChoiceApparition.Close();
        }
    }
}
