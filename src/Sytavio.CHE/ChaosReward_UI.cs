/*
 * Shows a popup that presents one chaos reward (coins, a piece or a gambit) and lets the player
 * accept it. Initialize fills the popup from a ChaosReward. Enabling the object plays a
 * scale-and-spin entrance with particles and applies the localized texts. GetReward checks
 * capacity, grants the reward through the ChaosReward, asks ChaosModeManager to show chaos mode
 * and closes the popup. Piece moves, captures, a change to the INGAME state and language changes
 * reach the popup through events subscribed in Start and removed in OnDestroy, and for a gambit
 * ShowExplanation and HideExplanation toggle an info panel of keyword explanations chosen by the
 * gambit's flags.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Sytavio.Core;
using Sytavio.Widgets;

namespace Sytavio.CHE
{
    public class ChaosReward_UI : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text m_Title;
        [SerializeField]
        private TMP_Text m_ButtonText;

        [SerializeField]
        private Image m_ImageReward;
        [SerializeField]
        private TMP_Text m_CoinReward;
        [SerializeField]
        private GameObject m_MultiplierReward;

        [SerializeField]
        private GameObject m_Hint;

        [SerializeField]
        private FloatingTextSpawner m_FloatingTextSpawner;
        [SerializeField]
        private Transform m_Container;
        [SerializeField]
        private ParticleSystem m_PS_Chaos;

        [SerializeField]
        private TMP_Text m_TitleGambit;
        [SerializeField]
        private TMP_Text m_DescriptionGambit;
        [SerializeField]
        private Transform m_Info;

        [SerializeField]
        private GameObject m_GoldenExplanation;
        [SerializeField]
        private GameObject m_BlessExplanation;
        [SerializeField]
        private GameObject m_ProtectionExplanation;
        [SerializeField]
        private GameObject m_TrapExplanation;
        [SerializeField]
        private GameObject m_PhantomExplanation;
        [SerializeField]
        private GameObject m_PromotionExplanation;
        [SerializeField]
        private GameObject m_WaitExplanation;

        [SerializeField]
        private GameObject m_GoldenTileExplanation;
        [SerializeField]
        private GameObject m_BlessTileExplanation;
        [SerializeField]
        private GameObject m_ProtectTileExplanation;
        [SerializeField]
        private GameObject m_TrapTileExplanation;
        [SerializeField]
        private GameObject m_LandExplanation;
        [SerializeField]
        private GameObject m_PhantomTileExplanation;
        [SerializeField]
        private GameObject m_ConsideredAs;
        [SerializeField]
        private RewiredSelectable m_RewiredSelectable;

        /// <summary>
        /// Reward passed to the last Initialize; GetReward reads its type and forwards the grant to
        /// it, so Initialize must run before the accept button can be used.
        /// </summary>
        private ChaosReward m_ChaosReward;
        /// <summary>
        /// Set only for gambit rewards and reset to null on every Initialize; Translate and
        /// ShowExplanation treat null as "skip the gambit-specific work".
        /// </summary>
        private SO_Gambit m_Gambit;

        /// <summary>
        /// True from OnEnable until Close or OnDisable; lets the move and capture handlers ignore
        /// events while the popup is already closed.
        /// </summary>
        private bool m_Visible;

        /// <summary>
        /// Start runs once per object, so these subscriptions stay in place while the popup is
        /// inactive; only OnDestroy removes them.
        /// </summary>
        private void Start()
        {
            LocalizationManager.Instance.OnChangeLanguage += Translate;
            SelectionManager.Instance.OnMove += Hide;
            SelectionManager.Instance.OnCapture += Hide;

            GameManager.Instance.onStateChanged += Hide;
        }

        /// <summary>
        /// Each removal sits behind a check on a manager instance, so nothing is unsubscribed when
        /// that instance evaluates false, as a destroyed Unity object does.
        /// </summary>
        private void OnDestroy()
        {
            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= Translate;
            }

            if (TurnManager.Instance)
            {
                SelectionManager.Instance.OnMove -= Hide;
                SelectionManager.Instance.OnCapture -= Hide;
            }

            if (GameManager.Instance)
            {
                GameManager.Instance.onStateChanged -= Hide;
            }
        }

        /// <summary>
        /// Signatures matching the move and capture events; the arguments are ignored and both
        /// overloads funnel into the parameterless Hide.
        /// </summary>
        private void Hide(BasePieceBehaviour piece, BasePieceBehaviour _, TileBehaviour __)
        {
            Hide();
        }

        private void Hide(BasePieceBehaviour piece, TileBehaviour _)
        {
            Hide();
        }

        /// <summary>
        /// Only the INGAME state closes the popup, and it does so instantly through
        /// SetActive(false) rather than Close, with no check on m_Visible.
        /// </summary>
        private void Hide(State state)
        {
            if (state == State.INGAME)
            {
                m_RewiredSelectable.interactable = false;
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing when the popup is not showing; otherwise disables the button before running
        /// Close.
        /// </summary>
        private void Hide()
        {
            if (!m_Visible)
            {
                return;
            }
            m_RewiredSelectable.interactable = false;
            Close();
        }

        /// <summary>
        /// Any running tweens are killed, the panel starts at scale zero with the container turned
        /// 180 degrees, then it scales to one and the container rotates upright over 0.65 s, the
        /// rotation starting 0.15 s later. Translate runs here because it returns early unless the
        /// object is active in the hierarchy.
        /// </summary>
        private void OnEnable()
        {
            m_RewiredSelectable.interactable = true;

            m_Visible = true;
            m_Container.DOKill(false);
            transform.DOKill(false);
            transform.localScale = Vector3.zero;
            m_Container.localRotation = Quaternion.Euler(Vector3.forward * 180);

            transform.DOScale(Vector3.one, 0.65f).SetEase(Ease.OutBack);
            m_Container.DORotate(Vector3.zero, 0.65f, RotateMode.Fast).SetEase(Ease.OutBack).SetDelay(0.15f);

            m_PS_Chaos.Play();

            Translate();
        }

        /// <summary>
        /// Returns to the collapsed pose (scale zero, container at 180 degrees) so the next
        /// OnEnable starts from the same state.
        /// </summary>
        private void OnDisable()
        {
            m_Visible = false;
            m_Container.DOKill(false);
            transform.DOKill(false);
            transform.localScale = Vector3.zero;
            m_Container.localRotation = Quaternion.Euler(Vector3.forward * 180);

            m_PS_Chaos.Stop();
        }

        /// <summary>
        /// Fills the shared title and button texts from the "chaos" section of the current
        /// translation. It is skipped while the popup is inactive, and OnEnable calls it again.
        /// Gambit texts are refreshed only when a gambit reward is loaded.
        /// </summary>
        private void Translate()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            var j = LocalizationManager.Instance.GetTraduction();
            JSONNode json = j["chaos"];
            m_Title.text = json["title"];
            m_ButtonText.text = json["accept"];

            if (m_Gambit == null)
            {
                return;
            }

            TranslateGambit();
        }

        /// <summary>
        /// The gambit title is looked up in the "gambit" section using GambitName as the key. Three
        /// name keys get descriptions built by Library, and every other gambit looks up
        /// GambitDescription as a key. Every result then passes through RewriteDescription.
        /// </summary>
        private void TranslateGambit()
        {
            var j = LocalizationManager.Instance.GetTraduction();

            m_TitleGambit.text = j["gambit"][m_Gambit.GambitName];

            if (m_Gambit.GambitName.Equals("copycat_name"))
            {
                m_DescriptionGambit.text = Library.Instance.CopyCatDescription();
            }
            else if (m_Gambit.GambitName.Equals("dragon-egg_name"))
            {
                m_DescriptionGambit.text = Library.Instance.DragonEggDescription();
            }
            else if (m_Gambit.GambitName.Equals("eugenics_name"))
            {
                m_DescriptionGambit.text = Library.Instance.EugenicsDescription();
            }
            else
            {
                m_DescriptionGambit.text = j["gambit"][m_Gambit.GambitDescription];
            }

            m_DescriptionGambit.text = LocalizationManager.Instance.RewriteDescription(m_DescriptionGambit.text);
        }

        public void Initialize(ChaosReward chaosReward)
        {
            // Cleared first so a gambit from an earlier reward cannot leak into the texts or
            // explanations of a money or piece reward.
            m_Gambit = null;

            m_ChaosReward = chaosReward;

            // The multiplier badge shows only when RewardCount is above one: 2 shows it, while 1
            // or 0 hides it.
            if (chaosReward.RewardCount > 1)
            {
                m_MultiplierReward.SetActive(true);
            }
            else
            {
                m_MultiplierReward.SetActive(false);
            }

            // This first switch picks which widgets are visible: the hint only for gambits, the
            // image for pieces and gambits, the coin text only for money. Any other type leaves
            // the widgets as they were.
            switch (chaosReward.RewardType)
            {
                case ChaosRewardType.MONEY:
                    m_Hint.SetActive(false);
                    m_ImageReward.gameObject.SetActive(false);
                    m_CoinReward.gameObject.SetActive(true);
                    break;
                case ChaosRewardType.PIECE:
                    m_Hint.SetActive(false);
                    m_ImageReward.gameObject.SetActive(true);
                    m_CoinReward.gameObject.SetActive(false);
                    break;
                case ChaosRewardType.GAMBIT:
                    m_Hint.SetActive(true);
                    m_ImageReward.gameObject.SetActive(true);
                    m_CoinReward.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            // This second switch fills the content. Value is the coin amount for MONEY (a Value of
            // 50 shows "$50") and is cast to PieceType for PIECE. A gambit is fetched by GambitID
            // and translated here whether or not the popup is active yet.
            switch (chaosReward.RewardType)
            {
                case ChaosRewardType.MONEY:
                    m_CoinReward.text = "$" + chaosReward.Value;
                    break;
                case ChaosRewardType.PIECE:
                    m_ImageReward.sprite = Library.Instance.GetSprite((PieceType)chaosReward.Value);
                    break;
                case ChaosRewardType.GAMBIT:
                    m_Gambit = GambitLibrary.Instance.GetGambitPerId(chaosReward.GambitID);
                    m_ImageReward.sprite = m_Gambit.GambitVisual;
                    TranslateGambit();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Accept handler. It releases the current selection first. It then refuses a piece when
        /// the stock has no room and a gambit when the gambit slots are full, showing a floating
        /// message and leaving the popup open. Money has no check.
        /// </summary>
        public void GetReward()
        {
            SelectionManager.Instance.ForceRelease();

            switch (m_ChaosReward.RewardType)
            {
                case ChaosRewardType.PIECE:
                    if (!StockManager.Instance.RoomAvailable())
                    {
                        m_FloatingTextSpawner.Spawn(LocalizationManager.Instance.GetTraduction()["utils"]["cant-buy-pieces"]);
                        return;
                    }
                    break;
                case ChaosRewardType.GAMBIT:
                    if (GambitManager.Instance.IsFull())
                    {
                        m_FloatingTextSpawner.Spawn(LocalizationManager.Instance.GetTraduction()["utils"]["cant-buy-gambit"]);
                        return;
                    }
                    break;
                default:
                    break;
            }

            // The reward is granted with this transform, then chaos mode is shown, then the popup
            // closes.
            m_ChaosReward.GetReward(transform);
            ChaosModeManager.Instance.ShowChaosMode();
            Close();
        }

        /// <summary>
        /// Clears m_Visible so later move or capture events are ignored, stops the particles and
        /// deactivates the popup, which in turn runs OnDisable.
        /// </summary>
        private void Close()
        {
            m_Visible = false;
            m_Container.DOKill(false);
            transform.DOKill(false);
            transform.localScale = Vector3.one;
            m_Container.localRotation = Quaternion.Euler(Vector3.zero);

            transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutBack);
            m_Container.DORotate(Vector3.forward * 180, 0.25f, RotateMode.Fast).SetEase(Ease.OutBack);

            m_PS_Chaos.Stop();

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Each explanation panel follows one flag on the gambit. It needs a non-null m_Gambit,
        /// which ShowExplanation checks.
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

        /// <summary>
        /// Switches every explanation panel off, so none stays on for the next gambit.
        /// </summary>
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
        /// Does nothing for money and piece rewards. For a gambit it grows the info panel to full
        /// size over 0.25 s and turns on the matching explanations.
        /// </summary>
        public void ShowExplanation()
        {
            if (m_Gambit == null)
            {
                return;
            }

            m_Info.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
            ActivateCorrectExplanation();
        }

        /// <summary>
        /// Has no gambit check: it always shrinks the panel with InBack and turns off all
        /// explanation panels.
        /// </summary>
        public void HideExplanation()
        {
            m_Info.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
            DisableAll();
        }
    }
}
