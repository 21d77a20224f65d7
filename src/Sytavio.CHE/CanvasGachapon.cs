/*
 * Runs a gachapon reward screen. Enabling it slides the machine into view and starts its animator.
 * Initialize either rebuilds the gambit choices saved for a run left in the GACHAPON state, or
 * rolls a rarity and draws new gambits and saves their library indices. Two seconds later a chain
 * of Invoke timers and DOTween delays plays the capsule reveal, confettis and opening burst, then
 * hands the gambits to ChoiceApparition. Close marks the run as back in the shop, saves, and
 * slides the machine out; GameManager.Shop is called only when that tween completes.
 * m_CurrentRarity is shared by translation, colours and particle choice, so it must be set before
 * ShowContainerAnimation runs.
 */
using System;
using System.Collections.Generic;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using Febucci.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class CanvasGachapon : MonoBehaviour
    {
        /// <summary>
        /// Degrees per second applied around the z axis to the god rays in Update, scaled by frame
        /// time; the sign sets the turning direction.
        /// </summary>
        [SerializeField] private float m_RotationSpeed = -20f;
        
        [Header("SETTINGS")]
        [SerializeField] private Rarity m_CurrentRarity;

        [Header("REFERENCES")]
        [SerializeField] private Transform m_GachaponContainer;
        [SerializeField] private Transform m_VisiblePlace;
        [SerializeField] private Transform m_HiddenPlace;
        [SerializeField] private Animator m_Animator;
        [SerializeField] private GameObject m_SelectionGameObject;
        [SerializeField] private TMPro.TMP_Text m_TextRarity;
        [SerializeField] private TMPro.TMP_Text m_TextDescription;
        [SerializeField] private TMPro.TMP_Text m_TextHide;
        [SerializeField] private CanvasGroup m_SkipGroup;
        [SerializeField] private Transform m_SkipButton;
        [SerializeField] private TMPro.TMP_Text m_TXTSkip;
        [SerializeField] private ChoiceApparition m_ChoiceApparition;
        [SerializeField] private CanvasGroup m_ContainerCanvasGroup;
        [SerializeField] private Transform m_HideIcon;

        [Header("ANIMATION REFERENCE")]
        [SerializeField] private Image m_BackgroundImage;
        [SerializeField] private Image m_ImageCapsuleInGame;
        [SerializeField] private Image m_GodRays;
        [SerializeField] private Transform m_CapsuleTransform;
        [SerializeField] private Transform m_CapsuleShakePositionContainer;
        [SerializeField] private Transform m_CapsuleTransformStartPosition;
        [SerializeField] private Transform m_CapsuleTransformEndPosition;
        [SerializeField] private Transform m_CapsuleTransformOpenPosition;
        [SerializeField] private Transform m_ShinyEffect;
        [SerializeField] private Transform m_ShinyEffectStartPosition;
        [SerializeField] private Transform m_ShinyEffectEndPosition;
        [SerializeField] private CanvasGroup m_CapsuleGroup;
        [SerializeField] private CanvasGroup m_GachaponGroup;
        [SerializeField] private CanvasGroup m_ChoiceGroup;
        [SerializeField] private Image m_CapsuleHighlight;
        [SerializeField] private Image m_CapsuleColor;
        [SerializeField] private Image m_Halo;

        [Header("CONTAINERS")]
        [SerializeField] private GameObject m_ContainerGambit;
        
        [Header("PARTICLE SYSTEM BURST")]
        [SerializeField] private ParticleSystem m_PS_Common;
        [SerializeField] private ParticleSystem m_PS_Rare;
        [SerializeField] private ParticleSystem m_PS_Epic;
        [SerializeField] private ParticleSystem m_PS_Legendary;

        [Header("PARTICLE SYSTEM CONFETTIS")]
        [SerializeField] private ParticleSystem m_PS_Common_Confettis;
        [SerializeField] private ParticleSystem m_PS_Rare_Confettis;
        [SerializeField] private ParticleSystem m_PS_Epic_Confettis;
        [SerializeField] private ParticleSystem m_PS_Legendary_Confettis;

        [Header("JUICE")]
        [SerializeField] private LightBulbManager[] m_BulbManagers;

        /// <summary>
        /// Main colour of the current rarity, captured in ShowContainerAnimation and passed to
        /// ChoiceApparition when the capsule opens.
        /// </summary>
        private Color m_LightColor = Color.black;

        /// <summary>
        /// Key of the random-occurrence stream ComputeRarity draws from.
        /// </summary>
        private const string GACHAPON_RARITY_NAME = "GACHAPON_RARITY";

        /// <summary>
        /// Gambits offered on this visit, filled by Initialize and given to ChoiceApparition.Appear
        /// in OpenCapsule.
        /// </summary>
        private List<SO_Gambit> m_Gambits = new List<SO_Gambit>();
        
        void Start()
        {
            // Paired with the removal in OnDestroy so a destroyed screen is not called back on a
            // language change.
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += TryToTranslate;
        }
        
        private void OnDestroy()
        {
            // The singleton may already be gone during scene teardown, so it is checked with
            // Unity's object truth test before unsubscribing.
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= TryToTranslate;
            }
        }

        private void TryToTranslate()
        {
            // Texts of an inactive screen are left as they are; they are rewritten later by
            // ComputeGambit, and ShowContainerAnimation rewrites the rarity text.
            if (!transform.gameObject.activeSelf)
            {
                return;
            }
            
            Translate();
        }
        
        //Start and Restart Management
        private void OnEnable()
        {
            // The object is re-enabled for each visit, so confettis still playing from the last
            // one are stopped first.
            m_PS_Common_Confettis.Stop();
            m_PS_Rare_Confettis.Stop();
            m_PS_Epic_Confettis.Stop();
            m_PS_Legendary_Confettis.Stop();

            // Kills any unfinished scale tween so it cannot regrow the icon after it is zeroed;
            // OpenCapsule grows it again.
            m_HideIcon.DOKill();

            m_HideIcon.localScale = Vector3.zero;

            Appear();
        }

        //Gachapon's rays rotate
        void Update()
        {
            m_GodRays.transform.Rotate(Vector3.forward * Time.deltaTime * m_RotationSpeed);
        }

        //Appear function and trigger animation
        void Appear()
        {
            // Each bulb sequence is stopped and restarted, so a re-enable does not leave an old
            // sequence running.
            foreach (LightBulbManager manager in m_BulbManagers)
            {
                manager.StopSequence();
                manager.StartSequence();
            }
            // Close fades this group to 0, so its tween is killed and its alpha restored for the
            // next appearance.
            m_ContainerCanvasGroup.DOKill();
            m_ContainerCanvasGroup.alpha = 1;
            m_Animator.SetTrigger("reset");
            m_SelectionGameObject.SetActive(false);
            m_ContainerGambit.SetActive(false);

            // Kill, snap to the hidden spot, then slide to the visible spot over 0.65s with an
            // overshooting OutBack ease.
            m_GachaponContainer.DOKill();
            m_GachaponContainer.transform.localPosition = m_HiddenPlace.localPosition;
            m_GachaponContainer.DOLocalMove(m_VisiblePlace.localPosition, 0.65F).SetEase(Ease.OutBack);

            // Fires one second in, after the 0.65s slide-in has ended.
            Invoke("PlayAnimation", 1F);

            // Called on every enable; the subscribe method removes the handler before adding it,
            // so handlers do not pile up.
            SubscribeToControllerEvents();
        }

        void PlayAnimation()
        {
            m_Animator.SetTrigger("trigger");
        }

        public void Initialize()
        {
            // Resuming a saved gachapon: gambits come from stored library indices, and the rarity
            // is taken from the first one, so GambitsGachapon must hold at least one valid index.
            if (DataManager.Instance.Data.CurrentRunState == State.GACHAPON)
            {
                m_Gambits = new List<SO_Gambit>();
                foreach (int i in DataManager.Instance.Data.GambitsGachapon)
                {
                    m_Gambits.Add(GambitLibrary.Instance.GambitsInfo[i]);
                }
                m_CurrentRarity = m_Gambits[0].Rarity;
            }
            else
            {
                ComputeGambit();
            }
            
            // Reveal starts two seconds after Initialize, on either branch.
            Invoke("ShowContainerAnimation", 2F);
        }

        void ComputeGambit()
        {
            // Runs before ComputeRarity, so the rarity label shows the previous rarity until
            // ShowContainerAnimation rewrites it with the new one.
            Translate();

            ComputeRarity();

            // The pool name is built from the rarity, e.g. "GACHAPON_EPIC" for Rarity.EPIC.
            m_Gambits = GambitLibrary.Instance.GetGambits(m_CurrentRarity, "GACHAPON_" + m_CurrentRarity, false);

            // Each drawn gambit's library index is written into the saved array in order, so a
            // reload takes the GACHAPON branch of Initialize; the array is written slot by slot
            // and must already be as long as the list.
            int t_Index = 0;
            foreach (SO_Gambit gambit in m_Gambits)
            {
                DataManager.Instance.Data.GambitsGachapon[t_Index] = GambitLibrary.Instance.GambitsInfo.IndexOf(gambit);
                t_Index++;
            }
        }

        void Translate()
        {
            JSONNode t_Json = LocalizationManager.Instance.GetTraduction();

            m_TextDescription.text = t_Json["gachapon"]["choose_gambit"];
            m_TXTSkip.text = t_Json["piece-wheel"]["skip"];
            // The localization key is the rarity's RarityName from the library colour table.
            m_TextRarity.text = t_Json["gachapon"][Library.Instance.ColorPerRarity[m_CurrentRarity].RarityName];

            m_TextHide.text = t_Json["hide"]["hide"];
        }

        void ComputeRarity()
        {
            Rarity t_Rarity = Rarity.COMMON;

            // Thresholds are checked from the top: 95 gives LEGENDARY, 75 gives EPIC, 40 gives
            // RARE, and 39 or below keeps COMMON.
            int t_RandomValue = ChessDataManager.Instance.GetRandomOccurrence(GACHAPON_RARITY_NAME, 0, 101, -1);

            if (t_RandomValue > 89)
            {
                t_Rarity = Rarity.LEGENDARY;
            }
            else if (t_RandomValue > 69)
            {
                t_Rarity = Rarity.EPIC;
            }
            else if (t_RandomValue > 39)
            {
                t_Rarity = Rarity.RARE;
            }
            
            //Lucky Coin
            if (GambitManager.Instance.LuckyCoinActivated)
            {
                t_Rarity = Rarity.LEGENDARY;
                GambitManager.Instance.OnLuckyCoin?.Invoke();
            }

            m_CurrentRarity = t_Rarity;
        }

        void ShowContainerAnimation()
        {
            m_SelectionGameObject.SetActive(true);

            // Extra time for the legendary shine pass; every step after it is pushed back by this
            // amount.
            float t_Delay = 0F;
            RarityColor rarityColor = Library.Instance.ColorPerRarity[m_CurrentRarity];
            Color t_MainColor = rarityColor.MainColor;
            Color t_SecondaryColor = rarityColor.SecondaryColor;
            m_LightColor = rarityColor.MainColor;
            m_CapsuleColor.color = rarityColor.CapsuleColor;
            m_GodRays.color = t_MainColor;
            m_ImageCapsuleInGame.color = rarityColor.CapsuleColor;
            m_TextRarity.color = t_MainColor;
            m_TextDescription.color = t_SecondaryColor;
            // The highlight starts fully transparent and is faded in once the shaking has begun.
            m_CapsuleHighlight.color = new Color(1, 1, 1, 0);

            m_TextRarity.text = LocalizationManager.Instance.GetTraduction()["gachapon"][Library.Instance.ColorPerRarity[m_CurrentRarity].RarityName];

            Color t_BackgroundColor = Color.black;
            // Transparent black, then faded to 0.6 alpha over 0.8s a few lines below.
            t_BackgroundColor.a = 0;
            m_BackgroundImage.color = t_BackgroundColor;

            // Tweens from an earlier reveal are killed before values are reset, so old tweens
            // cannot fight the new ones.
            m_TextRarity.transform.DOKill();
            m_TextDescription.transform.DOKill();
            m_GodRays.transform.DOKill();

            m_BackgroundImage.DOKill();
            m_CapsuleGroup.DOKill();
            m_CapsuleTransform.DOKill();

            m_SkipButton.DOKill();
            m_SkipGroup.DOKill();
            
            m_Halo.DOKill();

            m_TextRarity.transform.localScale = Vector3.zero;
            m_TextDescription.transform.localScale = Vector3.zero;
            m_GodRays.transform.localScale = Vector3.zero;
            m_Halo.transform.localScale = Vector3.zero;

            m_Halo.color = t_MainColor;
            // A zero-duration fade sets the alpha at once.
            m_Halo.DOFade(0.0F, 0.0F);

            m_CapsuleGroup.alpha = 1;
            m_ShinyEffect.localPosition = m_ShinyEffectStartPosition.localPosition;

            m_CapsuleTransform.localPosition = m_CapsuleTransformStartPosition.localPosition;
            m_GodRays.DOFade(0.6F, 0.0F);

            m_SkipButton.localScale = Vector3.zero;
            m_SkipGroup.alpha = 0F;

            m_BackgroundImage.DOFade(0.6F, 0.8F);

            // Timeline from here: capsule drops at 0.6s, rays and halo grow at 1.0s, rarity text
            // at 1.25s, shake at 2.35s, highlight 0.5s later, opening move 1s later, and
            // OpenCapsule 1.5s after the shake starts, at 3.85s, or 4.5s for legendary.
            m_CapsuleTransform.DOLocalMove(m_CapsuleTransformEndPosition.localPosition, 0.65F).SetEase(Ease.OutBack).SetDelay(0.6F);

            AudioManager.Play(AudioEvents.CapsuleAppear, false, null, null, 0F, 0.8F);
            m_GodRays.transform.DOScale(Vector3.one, 0.65F).SetDelay(1.0F);
            m_Halo.transform.DOScale(Vector3.one, 0.65F).SetDelay(1.0F);
            m_Halo.DOFade(0.6F, 0.65F).SetDelay(1.0F);

            m_TextRarity.transform.DOScale(Vector3.one, 0.45F).SetDelay(1.25F).SetEase(Ease.OutBack);

            // Only legendary gets the shine sweep, which adds 0.65s to every later step.
            if (m_CurrentRarity == Rarity.LEGENDARY)
            {
                m_ShinyEffect.DOLocalMove(m_ShinyEffectEndPosition.localPosition, 0.65F).SetDelay(2.35F);
                t_Delay += 0.65F;
            }

            m_GodRays.DOFade(0.0F, 0.65F).SetDelay(2.35F + t_Delay);
            // The shake runs on a separate parent container, so it does not fight the position
            // tweens on the capsule itself.
            m_CapsuleShakePositionContainer.DOShakePosition(3F, 40, 100, 90, false, true).SetDelay(2.35F + t_Delay);
            AudioManager.Play(AudioEvents.GachaponShake, false, null, null, 0, 2.35F + t_Delay);

            m_CapsuleHighlight.DOFade(2, 1).SetDelay(2.35F + t_Delay + 0.5F);
            m_CapsuleTransform.DOLocalMove(m_CapsuleTransformOpenPosition.localPosition, 1).SetDelay(2.35F + t_Delay + 1F);

            Invoke(nameof(OpenCapsule), 2.35F + t_Delay + 1.5F);
            // Confettis are timed at 1.7s and are not shifted by the legendary delay.
            Invoke(nameof(ShowConfettis), 1.7F);

        }

        void ShowConfettis()
        {
            // Only the four listed rarities are handled; any other value throws before anything
            // plays.
            ParticleSystem t_PS = m_PS_Common_Confettis;

            switch (m_CurrentRarity)
            {
                case Rarity.COMMON:
                    t_PS = m_PS_Common_Confettis;
                    break;
                case Rarity.RARE:
                    t_PS = m_PS_Rare_Confettis;
                    break;
                case Rarity.EPIC:
                    t_PS = m_PS_Epic_Confettis;
                    break;
                case Rarity.LEGENDARY:
                    t_PS = m_PS_Legendary_Confettis;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            t_PS.Play();
        }

        void OpenCapsule()
        {
            // Hides the capsule at once so the burst particles appear to replace it.
            m_CapsuleGroup.alpha = 0;

            ParticleSystem t_PS = m_PS_Common;

            switch (m_CurrentRarity)
            {
                case Rarity.COMMON:
                    t_PS = m_PS_Common;
                    break;
                case Rarity.RARE:
                    t_PS = m_PS_Rare;
                    break;
                case Rarity.EPIC:
                    t_PS = m_PS_Epic;
                    break;
                case Rarity.LEGENDARY:
                    t_PS = m_PS_Legendary;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            t_PS.Play();

            m_ContainerGambit.SetActive(true);

            // Staggered after opening: description at 1s, hide icon at 2s, skip button at 3s.
            m_SkipButton.DOScale(Vector3.one, 0.65F).SetDelay(3.0F);
            m_SkipGroup.DOFade(0.8F, 0.65F).SetDelay(3.0F);
            m_TextDescription.transform.DOScale(Vector3.one, 0.65F).SetDelay(1.0F);
            m_HideIcon.DOScale(Vector3.one, 0.65F).SetDelay(2.0F);

            // The rays were faded out during the shake; their scale is also reset so the next
            // reveal grows them from zero.
            m_GodRays.transform.DOKill();
            m_GodRays.transform.localScale = Vector3.zero;
            
            m_ChoiceApparition.Appear(m_Gambits, m_LightColor);

            // Listeners are told the rarity only once the choices are shown.
            GambitManager.Instance.OnOpenGachapon?.Invoke(m_CurrentRarity);
        }

        public void Close()
        {
            // The state is set to SHOP and saved before leaving, so a reload no longer restores
            // this screen's gambits.
            DataManager.Instance.Data.CurrentRunState = State.SHOP;
            SaveManager.Instance.SaveProgressionShop();
            // Stops further picks while the exit animation plays.
            m_ChoiceApparition.CanSelect = false;
            m_ContainerCanvasGroup.DOFade(0, 0.6F);
            m_GachaponContainer.DOKill();
            // Leaves for the shop only after the slide-out completes; the 0.6s fade runs alongside
            // it.
            m_GachaponContainer.DOLocalMove(m_HiddenPlace.localPosition, 0.65F).SetEase(Ease.InBack).OnComplete(GoBackToShop);
            UnsubscribeFromControllerEvents();
        }

        public void HideEye()
        {
            m_HideIcon.DOKill();
            // Shrinks the hide icon away; OnEnable resets it to zero for the next visit.
            m_HideIcon.DOScale(Vector3.zero, 0.2F).SetEase(Ease.InBack);
        }
        
        public void HighlightSkipButton()
        {
            m_SkipButton.DOKill();

            // Kills the previous scale tween so hover in and out can interrupt each other cleanly;
            // 1.2 enlarges, and UnHighlightSkipButton returns to 1.
            m_SkipButton.DOScale(Vector3.one * 1.2F, 0.4F).SetEase(Ease.OutBack);
        }

        public void UnHighlightSkipButton()
        {
            m_SkipButton.DOKill();

            m_SkipButton.DOScale(Vector3.one * 1F, 0.2F).SetEase(Ease.InBack);
        }

        void GoBackToShop()
        {
            // Bulbs are stopped before the shop loads; Appear restarts them on the next visit.
            foreach (LightBulbManager manager in m_BulbManagers)
            {
                manager.StopSequence();
            }
            GameManager.Instance.Shop();
        }

        public void Hide()
        {
            // Only alpha changes, so the groups' interactable and raycast settings stay as they
            // are.
            m_ChoiceGroup.alpha = 0;
            m_GachaponGroup.alpha = 0;
        }

        public void UnHide()
        {
            m_ChoiceGroup.alpha = 1;
            m_GachaponGroup.alpha = 1;
        }

        #region Controller

        void SubscribeToControllerEvents()
        {
            // Removing first makes the subscription idempotent across repeated enables.
            InterfaceManager.Instance.OnGachaponAnimationEnd -= SelectFirst;
            
            InterfaceManager.Instance.OnGachaponAnimationEnd += SelectFirst;
        }
        
        void UnsubscribeFromControllerEvents()
        {
            InterfaceManager.Instance.OnGachaponAnimationEnd -= SelectFirst;
        }

        void SelectFirst()
        {
            // Selection is only forced for gamepads; mouse users keep no preselected choice.
            if(ControlSchemeManager.CurrentControlScheme != EControlScheme.Gamepad)
                return;
            
            var hiddenChoicesLayer = m_SelectionGameObject.GetComponent<NavigationLayer>();
            // Acts only if the choice layer is the current navigation layer, clearing the
            // EventSystem selection before the layer picks its own.
            if (hiddenChoicesLayer == NavigationLayer.CurrentLayer)
            {
                EventSystem.current.SetSelectedGameObject(null);
                    
                hiddenChoicesLayer.SelectLayer();
            }
        }

        #endregion
    }
}
