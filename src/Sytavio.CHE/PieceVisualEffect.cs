/*
 * Drives the on-board feedback for one piece: status icons, overlay fades, particle bursts, colour
 * tints, floating text, and the boss and chaos overlays, all through serialized scene references.
 * Start hooks into the piece's sorting-order event, the selection manager's capture event and the
 * game manager's state changes, and OnDestroy unhooks them. Captures by this piece grow a fire
 * effect one step at a time through two parallel arrays, and a WIN state tweens it back to the
 * first step. Update blends the main sprite colour toward a phantom or gold tint from two tweened
 * weights, unless a disappear flag has been set by effects that fade that sprite themselves. The
 * remaining public methods are called from elsewhere, mostly to play a particle system, toggle a
 * renderer or spawn localized text, with DOTween providing the timing.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using Sytavio.Core;
using Sytavio.Widgets;
using Sytavio.Module.Audio;
using Sytavio.Audio;

namespace Sytavio.CHE
{
    /// <summary>
    /// Expects a BasePieceBehaviour on the same GameObject and every serialized reference to be
    /// assigned; the code uses them without null checks.
    /// </summary>
    public class PieceVisualEffect : MonoBehaviour
    {
        /// <summary>
        /// Exposes the serialized tentacles reference so other code can read or replace it; nothing
        /// else in this class uses it.
        /// </summary>
        public PieceTentaclesManager Tentacles { get => m_Tentacles; set => m_Tentacles = value; }

        /// <summary>
        /// Target tints for Update, which lerps the default sprite from white toward one of these
        /// by m_GoldValue or m_PhantomValue.
        /// </summary>
        [SerializeField] private Color m_GoldColor = Color.yellow;
        [SerializeField] private Color m_PhantomColor = Color.cyan;
        /// <summary>
        /// Main floating-text spawner for localized messages and coin amounts; debuff messages go
        /// through the second spawner declared further down.
        /// </summary>
        [SerializeField] private FloatingTextSpawner m_FloatingTextSpawner;

        #region Promotion
        /// <summary>
        /// Toggled through its enabled flag, so showing and hiding are instant, unlike the
        /// benediction and shield icons, which fade their alpha.
        /// </summary>
        [Space(5)]
        [SerializeField] private SpriteRenderer m_Icon_PROMOTION;
        #endregion

        #region Benediction
        [SerializeField] private SpriteRenderer m_Icon_BENEDICTION;
        #endregion

        #region Trap
        [SerializeField] private SpriteRenderer m_IconTrap;
        #endregion

        #region Shield
        [SerializeField] private SpriteRenderer m_Icon_SHIELD;
        #endregion

        #region Boss
        [SerializeField] private SpriteRenderer m_Icon_Skull;
        #endregion

        #region Crumbler/Magician/Invoker
        /// <summary>
        /// Enemy ability icons; this class only ever enables them, and CO_Disappear is the one
        /// place that turns them off.
        /// </summary>
        [SerializeField] private SpriteRenderer m_Icon_Crumbler;
        [SerializeField] private SpriteRenderer m_Icon_Magician;
        [SerializeField] private SpriteRenderer m_Icon_Invoker;
        #endregion

        #region Clock
        /// <summary>
        /// Shown either instantly or through the timed ClockAnimation, and hidden by an alpha fade
        /// in HideClockIcon.
        /// </summary>
        [SerializeField] private SpriteRenderer m_Icon_Clock;
        #endregion

        #region Visual feedbacks
        /// <summary>
        /// Overlay sprites faded in and out together with the trap, shield and benediction icons
        /// through ShowFadeEffect and HideFadeEffect.
        /// </summary>
        [Header("VISUAL FEEDBACKS")]
        [SerializeField] private SpriteRenderer m_FadeTrap;
        [SerializeField] private SpriteRenderer m_FadeShield;
        [SerializeField] private SpriteRenderer m_FadeBenediction;
        #endregion


        #region ELEMENT EFFECT

        /// <summary>
        /// Blend weights that Update reads every frame: 0 gives plain white and 1 the full gold or
        /// phantom tint. Tweens in TurnToGold, RemoveGold, TurnToPhantom and RemovePhantom animate
        /// them, and because they are serialized their starting values come from the inspector.
        /// </summary>
        [Header("VISUAL FEEDBACKS")]
        [SerializeField] private float m_GoldValue;
        [SerializeField] private float m_PhantomValue;
        [SerializeField] private SpriteRenderer m_DefaultSprite;
        /// <summary>
        /// Shared flash sprite tweened by many effects; the ones that call DOKill on it first
        /// cancel any flash still running.
        /// </summary>
        [SerializeField] private SpriteRenderer m_Highlight;
        [SerializeField] private Transform m_PromotionCircleHighlight;
        [SerializeField] private ParticleSystem m_PS_Unpromote;
        /// <summary>
        /// Fire particles that grow with each capture; UpdateFlameParticleOrderInLayer keeps its
        /// renderer one sorting step below the piece.
        /// </summary>
        [SerializeField] private ParticleSystem m_OnFire;
        /// <summary>
        /// One-off burst that plays when the capture counter reaches 3.
        /// </summary>
        [SerializeField] private ParticleSystem m_PS_Burst;
        [SerializeField] private ParticleSystem m_GoldEffect;
        [SerializeField] private ParticleSystem m_UngoldenizeEffect;
        [SerializeField] private GameObject m_GlitchEffect;
        [SerializeField] private PieceTentaclesManager m_Tentacles;
        [SerializeField] private ParticleSystem m_PS_Phantom;

        /// <summary>
        /// Per-step fire settings, both indexed by m_CapturedPieceCounter, so the two arrays must
        /// have the same length. Index 0 is the state after a reset. With the defaults, the first
        /// capture still gives 0, the second gives 5 particles per second at radius 0.2, the third
        /// 20 at 0.3, and the fourth 30 at 0.4, the last step reached.
        /// </summary>
        [Header("FIRE EFFECT")]
        [SerializeField] private int[] m_FireEmission = new int[] { 0, 0, 5, 20, 30 };
        [SerializeField] private float[] m_FireRadius = new float[] { 0f, 0f, 0.2f, 0.3f, 0.4f };
        /// <summary>
        /// Assigned in Start from the same GameObject; every method that uses it assumes Start has
        /// already run.
        /// </summary>
        private BasePieceBehaviour m_BasePiece;
        /// <summary>
        /// Current fire step, from 0 up to m_FireEmission.Length - 1; only the WIN state resets it
        /// to 0.
        /// </summary>
        private int m_CapturedPieceCounter = 0;

        #region Gambits
        /// <summary>
        /// Gambit feedback particles, each played by the public method of matching name further
        /// down.
        /// </summary>
        [Header("GAMBIT FEEDBACKS")]
        [SerializeField] private ParticleSystem m_ForkEffect;
        [SerializeField] private ParticleSystem m_KnifeEffect;
        [SerializeField] private ParticleSystem m_PinEffect;
        [SerializeField] private ParticleSystem m_BugCatcherEffect;
        [SerializeField] private ParticleSystem m_BethEffect;
        [SerializeField] private ParticleSystem m_GoatEffect;
        [SerializeField] private ParticleSystem m_EmperorEffect;
        [SerializeField] private ParticleSystem m_AphroditeEffect;
        [SerializeField] private ParticleSystem m_KeyOfLifeEffect;
        [SerializeField] private ParticleSystem m_ScapegoatEffect;
        [SerializeField] private ParticleSystem m_CEOEffect;
        [SerializeField] private ParticleSystem m_MirrorEffect;
        [SerializeField] private ParticleSystem m_MidasEffect;
        [SerializeField] private ParticleSystem m_MorphEffect;
        [SerializeField] private ParticleSystem m_EraserEffect;
        [SerializeField] private ParticleSystem m_MimeEffect;
        [SerializeField] private ParticleSystem m_StallionEffect;
        [SerializeField] private ParticleSystem m_NinjaEffect;
        [SerializeField] private ParticleSystem m_ChosenEffect;
        [SerializeField] private ParticleSystem m_WhiteCrownEffect;
        [SerializeField] private ParticleSystem m_ThunderEffect;
        [SerializeField] private ParticleSystem m_Gravekeeper;
        [SerializeField] private ParticleSystem m_SurvivorEffect;
        [SerializeField] private ParticleSystem m_TemplarEffect;
        [SerializeField] private ParticleSystem m_ProtectorEffect;
        [SerializeField] private ParticleSystem m_FirewatchEffect;
        [SerializeField] private ParticleSystem m_ProliferationEffect;
        [SerializeField] private ParticleSystem m_TheRoooookEffect;
        [SerializeField] private ParticleSystem m_ChineseOpeningEffect;
        [SerializeField] private ParticleSystem m_BerzerkerEffect;
        [SerializeField] private ParticleSystem m_LudoEffect;
        [SerializeField] private ParticleSystem m_AxeEffect;
        [SerializeField] private ParticleSystem m_DemonEffect;
        [SerializeField] private ParticleSystem m_PoacherEffect;
        [SerializeField] private ParticleSystem m_SacrificeEffect;
        [SerializeField] private ParticleSystem m_GreedEffect;
        [SerializeField] private ParticleSystem m_ChronoBreakEffect;
        [SerializeField] private ParticleSystem m_GoldenTreasureEffect;
        [SerializeField] private ParticleSystem m_TwisterEffect;
        [SerializeField] private ParticleSystem m_CastlingEffect;
        [SerializeField] private ParticleSystem m_ChrysalisEffect;
        [SerializeField] private ParticleSystem m_MedalEffect;
        [SerializeField] private ParticleSystem m_Horseshoe;
        [SerializeField] private ParticleSystem m_DainsleifEffect;
        [SerializeField] private ParticleSystem m_ShieldEffect;
        [SerializeField] private ParticleSystem m_SuperHeroCapeEffect;
        [SerializeField] private ParticleSystem m_FortuneWheelEffect;
        [SerializeField] private ParticleSystem m_BananaPeelEffect;
        [SerializeField] private ParticleSystem m_TrapperEffect;
        [SerializeField] private ParticleSystem m_HunterTrophyEffect;
        [SerializeField] private ParticleSystem m_CowboyHorseEffect;
        [SerializeField] private ParticleSystem m_DinaEffect;
        [SerializeField] private ParticleSystem m_SteelJawTrapEffect;
        [SerializeField] private ParticleSystem m_DarkKnightEffect;
        [SerializeField] private ParticleSystem m_BunkerEffect;
        [SerializeField] private ParticleSystem m_BubbleShieldEffect;
        [SerializeField] private ParticleSystem m_SeraphinEffect;
        [SerializeField] private ParticleSystem m_PendantEffect;
        [SerializeField] private ParticleSystem m_WeirdPot;
        [SerializeField] private ParticleSystem m_GoldenIdolEffect;
        [SerializeField] private ParticleSystem m_WitchEffect;
        [SerializeField] private ParticleSystem m_ValkyrieEffect;
        [SerializeField] private ParticleSystem m_IronMaidenEffect;
        [SerializeField] private ParticleSystem m_RoyalGuardEffect;
        [SerializeField] private ParticleSystem m_CatapultEffect;
        [SerializeField] private ParticleSystem m_BaitEffect;
        [SerializeField] private ParticleSystem m_OldShieldEffect;
        [SerializeField] private ParticleSystem m_OldIdolEffect;
        [SerializeField] private ParticleSystem m_BannerEffect;
        [SerializeField] private ParticleSystem m_MakibishiEffect;
        [SerializeField] private ParticleSystem m_PS_Ouija;
        [SerializeField] private ParticleSystem m_WinterHelmetEffect;
        [SerializeField] private ParticleSystem m_LichEffect;
        [SerializeField] private ParticleSystem m_ShootingStarEffect;
        [SerializeField] private ParticleSystem m_SuperHeroLandingEffect;
        [SerializeField] private ParticleSystem m_GoldSeekerEffect;
        [SerializeField] private ParticleSystem m_ChamberlainEffect;
        [SerializeField] private ParticleSystem m_ExorcistEffect;
        [SerializeField] private ParticleSystem m_RelicEffect;
        [SerializeField] private ParticleSystem m_WhipEffect;
        [SerializeField] private ParticleSystem m_RearEffect;
        [SerializeField] private ParticleSystem m_ObstacleEffect;
        [SerializeField] private ParticleSystem m_PrincessEffect;
        [SerializeField] private ParticleSystem m_FrogEffect;
        [SerializeField] private ParticleSystem m_ScoutEffect;
        [SerializeField] private ParticleSystem m_WreckingBallEffect;
        [SerializeField] private ParticleSystem m_MercenaryEffect;
        [SerializeField] private ParticleSystem m_SquireEffect;
        [SerializeField] private ParticleSystem m_GluttonyEffect;
        [SerializeField] private ParticleSystem m_NecromancerEffect;
        [SerializeField] private ParticleSystem m_ResurrectionStoneEffect;
        #endregion

        #region Enemy effects
        /// <summary>
        /// Enemy ability particles played by MagicianEffect, InvokerEffect and CrumblerEffect,
        /// separate from the matching icons.
        /// </summary>
        [Header("ENEMY ABILITY FEEDBACKS")]
        [SerializeField] private ParticleSystem m_MagicianEffect;
        [SerializeField] private ParticleSystem m_InvokerEffect;
        [SerializeField] private ParticleSystem m_CrumblerEffect;
        #endregion

        #region BOSS FEEDBACKS
        [Header("BOSS FEEDBACKS")]
        [SerializeField] private ParticleSystem m_BlackMaskEffect;
        [SerializeField] private ParticleSystem m_WhiteMaskEffect;
        /// <summary>
        /// Jaw sprites used by FishPower; each half slides to the local position of its target
        /// transform.
        /// </summary>
        [SerializeField] private GameObject m_JawGameObject;
        [SerializeField] private SpriteRenderer m_JawTop;
        [SerializeField] private Transform m_JawTopPlaceToReach;
        [SerializeField] private SpriteRenderer m_JawDown;
        [SerializeField] private Transform m_JawDownPlaceToReach;

        #endregion

        #region CHAOS
        /// <summary>
        /// Number shown over the piece in chaos mode, set by ShowChaosMode and faded by
        /// HideChaosMode.
        /// </summary>
        [Header("BRAIN & HAND MODE")]
        [SerializeField] private CanvasGroup m_BrainHandModeCanvasGroup;
        [SerializeField] private TMP_Text m_TXT_BrainHandMode;
        #endregion


        /// <summary>
        /// Wires this piece to three events. GetComponent must find a BasePieceBehaviour on the
        /// same object or the first subscription throws, and both singletons must already exist
        /// when Start runs.
        /// </summary>
        private void Start()
        {
            m_BasePiece = GetComponent<BasePieceBehaviour>();
            m_BasePiece.OnChangeOrderInLayer += UpdateFlameParticleOrderInLayer;
            SelectionManager.Instance.OnCapture += FireEffect;
            GameManager.Instance.onStateChanged += Behave;
        }

        /// <summary>
        /// Unsubscribes from the same three events. The singletons are tested first because they
        /// may already be destroyed during scene teardown, and Unity's overloaded bool test reports
        /// a destroyed object as false.
        /// </summary>
        private void OnDestroy()
        {
            m_BasePiece.OnChangeOrderInLayer -= UpdateFlameParticleOrderInLayer;
            if (SelectionManager.Instance) SelectionManager.Instance.OnCapture -= FireEffect;
            if (GameManager.Instance) GameManager.Instance.onStateChanged -= Behave;
        }

        /// <summary>
        /// Ignores every state except WIN, where it resets the capture count and tweens the fire
        /// down. The counter is reset before the coroutine starts, so CO_TurnOffFire reads index 0
        /// as its target.
        /// </summary>
        private void Behave(State state)
        {
            if (state != State.WIN)
                return;

            m_CapturedPieceCounter = 0;
            StartCoroutine(CO_TurnOffFire(0.3f));
        }

        /// <summary>
        /// Keeps the flame drawn one sorting order below the piece; an order of 12, for example,
        /// puts the flame at 11, behind the piece sprite.
        /// </summary>
        private void UpdateFlameParticleOrderInLayer(int value)
        {
            m_OnFire.GetComponent<Renderer>().sortingOrder = value - 1;
        }

        /// <summary>
        /// Raised for every capture in the scene, so it acts only when the first argument is this
        /// object's piece. Once the counter reaches the last index of m_FireEmission (4 with the
        /// defaults), further captures change nothing, so the burst at count 3 plays at most once
        /// between resets.
        /// </summary>
        private void FireEffect(BasePieceBehaviour piece, BasePieceBehaviour a, TileBehaviour __)
        {
            if (piece != m_BasePiece)
                return;

            if (m_CapturedPieceCounter >= m_FireEmission.Length - 1)
                return;

            m_CapturedPieceCounter++;
            if (m_CapturedPieceCounter == 3)
                m_PS_Burst.Play();

            // The update is delayed 0.3 s and reads the counter only when it resumes, so two
            // captures inside that window both apply the newest step.
            StartCoroutine(CO_UpdateFireEffect(0.3f));
        }

        /// <summary>
        /// Applies the current step's emission rate and shape radius. Module structs taken from a
        /// ParticleSystem write straight through to it, so assigning to these locals changes the
        /// live effect.
        /// </summary>
        IEnumerator CO_UpdateFireEffect(float delay)
        {
            yield return new WaitForSeconds(delay);

            var emission = m_OnFire.emission;
            emission.rateOverTime = m_FireEmission[m_CapturedPieceCounter];

            var shape = m_OnFire.shape;
            shape.radius = m_FireRadius[m_CapturedPieceCounter];
        }

        /// <summary>
        /// Tweens the fire over 1 s from its live rate and radius to the values at the current
        /// counter index. The rate is read as a constant, which matches how CO_UpdateFireEffect
        /// sets it. Each setter rebuilds a MinMaxCurve from the tweened float, so going from 30
        /// toward 0 passes through 15 at the halfway point.
        /// </summary>
        IEnumerator CO_TurnOffFire(float delay)
        {
            yield return new WaitForSeconds(delay);

            var emission = m_OnFire.emission;
            var shape = m_OnFire.shape;
            float startRate = emission.rateOverTime.constant;
            float endValue = m_FireEmission[m_CapturedPieceCounter];

            float startRadius = shape.radius;
            float endRadius = m_FireRadius[m_CapturedPieceCounter];

            DOTween.To(() => startRate, (x) => { startRate = x; ParticleSystem.MinMaxCurve curve = new ParticleSystem.MinMaxCurve(startRate); emission.rateOverTime = curve; }, endValue, 1f);
            DOTween.To(() => startRadius, (x) => { startRadius = x; shape.radius = startRadius; }, endRadius, 1f);
        }

        /// <summary>
        /// Looks up a string by section and key in the localization table and casts it for the
        /// spawner; TrapFeedback below works the same way.
        /// </summary>
        public void CantMoveFeedback()
        {
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["cant-play"]);
        }

        public void TrapFeedback()
        {
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["trap"]);
        }

        public void ShowPromotion()
        {
            m_Icon_PROMOTION.enabled = true;
        }

        public void HidePromotion()
        {
            m_Icon_PROMOTION.enabled = false;
        }

        /// <summary>
        /// Kills running fades before starting new ones, so a hide still in progress cannot pull
        /// the icon, overlay or halo back down. Only alpha changes, so the renderers must still be
        /// enabled for anything to show.
        /// </summary>
        public void ShowBenediction()
        {
            m_Icon_BENEDICTION.DOKill();
            m_Icon_BENEDICTION.DOFade(1, 0.2f);
            ShowFadeEffect(m_FadeBenediction);

            m_HaloBless.DOKill();
            m_HaloBless.DOFade(1, 0.2f);
        }

        /// <summary>
        /// Timeline: the highlight flashes to full in 0.1 s and fades out from 0.1 s to 0.5 s, the
        /// icon fades out from 0.3 s to 0.5 s, the overlay and halo fade at once, and the unbless
        /// particles play immediately. The matching floating text comes from UnBlessEffect.
        /// </summary>
        public void HideBenediction()
        {
            m_Highlight.DOKill();
            m_Highlight.DOFade(1f, 0.1f);
            m_Highlight.DOFade(0, 0.4f).SetDelay(0.1f);

            m_Icon_BENEDICTION.DOKill();
            m_Icon_BENEDICTION.DOFade(0, 0.2f).SetDelay(0.3f);
            HideFadeEffect(m_FadeBenediction);

            m_HaloBless.DOKill();
            m_HaloBless.DOFade(0, 0.2f);

            m_PS_Unbless.Play();
        }

        /// <summary>
        /// The trap icon uses its enabled flag, while its overlay uses an alpha fade.
        /// </summary>
        public void ShowTrap()
        {
            m_IconTrap.enabled = true;
            ShowFadeEffect(m_FadeTrap);
        }

        public void HideTrap()
        {
            m_IconTrap.enabled = false;
            HideFadeEffect(m_FadeTrap);
        }

        /// <summary>
        /// Same steps as ShowBenediction, applied to the shield icon, its overlay and the protect
        /// halo.
        /// </summary>
        public void ShowShield()
        {
            m_Icon_SHIELD.DOKill();
            m_Icon_SHIELD.DOFade(1, 0.2f);
            ShowFadeEffect(m_FadeShield);

            m_HaloProtect.DOKill();
            m_HaloProtect.DOFade(1, 0.2f);
        }

        /// <summary>
        /// Follows HideBenediction's timeline with the shield sprites and plays m_PS_Unprotect; the
        /// text comes from UnProtectEffect.
        /// </summary>
        public void HideShield()
        {
            m_Highlight.DOKill();
            m_Highlight.DOFade(1f, 0.1f);
            m_Highlight.DOFade(0, 0.4f).SetDelay(0.1f);

            m_Icon_SHIELD.DOKill();
            m_Icon_SHIELD.DOFade(0, 0.2f).SetDelay(0.3f);
            HideFadeEffect(m_FadeShield);

            m_HaloProtect.DOKill();
            m_HaloProtect.DOFade(0, 0.2f);

            m_PS_Unprotect.Play();
        }

        /// <summary>
        /// Shared overlay fades: in over 0.2 s, out over 0.4 s. DOKill first drops any tween still
        /// on that renderer, so rapid show and hide calls end at the last requested alpha.
        /// </summary>
        void ShowFadeEffect(SpriteRenderer fadeRenderer)
        {
            fadeRenderer.DOKill();
            fadeRenderer.DOFade(1f, 0.2f);
        }

        void HideFadeEffect(SpriteRenderer fadeRenderer)
        {
            fadeRenderer.DOKill();
            fadeRenderer.DOFade(0f, 0.4f);
        }

        public void ShowBoss()
        {
            m_Icon_Skull.enabled = true;
        }

        public void HideBoss()
        {
            m_Icon_Skull.enabled = false;
        }

        public void ShowMagician()
        {
            m_Icon_Magician.enabled = true;
        }

        public void ShowCrumbler()
        {
            m_Icon_Crumbler.enabled = true;
        }

        public void ShowInvoker()
        {
            m_Icon_Invoker.enabled = true;
        }

        /// <summary>
        /// With noAnimation the icon appears at full size at once; otherwise the timed
        /// ClockAnimation sequence runs.
        /// </summary>
        public void ShowClockIcon(bool noAnimation = false)
        {
            if (noAnimation)
            {
                m_Icon_Clock.enabled = true;
                m_Icon_Clock.transform.localScale = Vector3.one;
            }
            else ClockAnimation();
        }


        /// <summary>
        /// Builds a 5 s sequence from delays alone. The piece visual rises to local (0,1,0) over
        /// 0–2 s, the highlight fades in over 2–2.65 s, the icon pops in at 2.65 s (the end of that
        /// fade-in), the highlight fades out over 3–3.65 s, and the visual returns over 4–5 s.
        /// </summary>
        void ClockAnimation()
        {
            StartCoroutine(CO_ShowClockIcon(2.65f));
            m_BasePiece.PieceVisual.DOLocalMove(Vector3.up, 2f).SetEase(Ease.OutQuad);

            m_Highlight.DOFade(1f, 0.65f).SetDelay(2f);
            m_Highlight.DOFade(0, 0.65f).SetDelay(3f);

            m_BasePiece.PieceVisual.DOLocalMove(Vector3.zero, 1f).SetDelay(4f).SetEase(Ease.OutQuad);
        }

        /// <summary>
        /// Resets scale and rotation first, so a repeated call starts from the same pose. The icon
        /// scales from 0 to 1 over 0.4 s, then makes one full clockwise turn during the next
        /// second. FastBeyond360 is required because -360 degrees equals the starting rotation, so
        /// the default mode would not turn at all.
        /// </summary>
        IEnumerator CO_ShowClockIcon(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_Icon_Clock.enabled = true;
            m_Icon_Clock.transform.localScale = Vector3.zero;
            m_Icon_Clock.transform.rotation = Quaternion.identity;

            m_Icon_Clock.transform.DOKill();
            m_Icon_Clock.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutQuad);

            m_Icon_Clock.transform.DORotate(new Vector3(0, 0, -360f), 1f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).SetDelay(0.4f);
        }

        /// <summary>
        /// Fades alpha only; the renderer stays enabled.
        /// </summary>
        public void HideClockIcon()
        {
            m_Icon_Clock.DOFade(0f, 0.4f);
        }

        /// <summary>
        /// Kills the clock's transform tweens and snaps the rotation upright, so the short 0.4 s
        /// spin is always exactly one turn.
        /// </summary>
        public void WaitingClockFeedback()
        {
            m_Icon_Clock.transform.DOKill();
            m_Icon_Clock.transform.rotation = Quaternion.identity;
            m_Icon_Clock.transform.DORotate(new Vector3(0, 0, -360f), 0.4f, RotateMode.FastBeyond360);
        }

        /// <summary>
        /// Rewrites the default sprite's whole colour every frame, with phantom taking priority
        /// over gold; at an m_GoldValue of 0.5, for example, the sprite sits halfway between white
        /// and m_GoldColor. Because alpha is rewritten too, this would undo any fade on the sprite,
        /// which is why the effects that fade it set m_Disappear first.
        /// </summary>
        void Update()
        {
            if (m_Disappear)
                return;

            if (m_BasePiece.Modifier.IsPhantom)
                m_DefaultSprite.color = Color.Lerp(Color.white, m_PhantomColor, m_PhantomValue);
            else
                m_DefaultSprite.color = Color.Lerp(Color.white, m_GoldColor, m_GoldValue);
        }

        /// <summary>
        /// Returns at once. The highlight turns opaque white 0.25 s later and fades out from 0.5 s
        /// to 0.8 s after the call.
        /// </summary>
        public void CaptureEffect()
        {
            StartCoroutine(CO_CaptureEffect(0.25f));
        }

        IEnumerator CO_CaptureEffect(float delay = 0.25f)
        {
            yield return new WaitForSeconds(delay);

            m_Highlight.DOKill();
            m_Highlight.color = Color.white;
            m_Highlight.DOFade(0f, 0.3f).SetDelay(0.25f);
        }

        /// <summary>
        /// Stops the phantom particles and tweens the gold weight to 1 over 2 s; Update shows the
        /// tint only while the piece is not a phantom.
        /// </summary>
        [ContextMenu("TURN TO GOLD")]
        public void TurnToGold()
        {
            m_PS_Phantom.Stop();
            DOTween.To(() => m_GoldValue, (x) => m_GoldValue = x, 1, 2f);
        }

        /// <summary>
        /// Plays the ungold particles and tweens the weight back to 0 over 1 s.
        /// </summary>
        [ContextMenu("REMOVE GOLD")]
        public void RemoveGold()
        {
            m_UngoldenizeEffect.Play();
            DOTween.To(() => m_GoldValue, (x) => m_GoldValue = x, 0, 1f);
        }


        /// <summary>
        /// Tweens the phantom weight to 1 over 2 s and starts the phantom particles 0.2 s later
        /// through a coroutine.
        /// </summary>
        [ContextMenu("TURN TO PHANTOM")]
        public void TurnToPhantom()
        {
            DOTween.To(() => m_PhantomValue, (x) => m_PhantomValue = x, 1, 2f);
            StartCoroutine(CO_PlayPhantomParticles());
        }

        IEnumerator CO_PlayPhantomParticles()
        {
            yield return new WaitForSeconds(0.2f);
            m_PS_Phantom.Play();
        }

        /// <summary>
        /// Stops the particles at once while the tint fades back over 1 s.
        /// </summary>
        [ContextMenu("REMOVE PHANTOM")]
        public void RemovePhantom()
        {
            DOTween.To(() => m_PhantomValue, (x) => m_PhantomValue = x, 0, 1f);
            m_PS_Phantom.Stop();
        }

        /// <summary>
        /// Snaps the promotion circle to full size and the highlight to opaque white, then shrinks
        /// and fades both over 0.65 s, with the sound and particles starting at the same moment.
        /// </summary>
        public void BackFromPromotionEffect()
        {
            m_PromotionCircleHighlight.transform.localScale = Vector3.one;
            m_PromotionCircleHighlight.DOScale(Vector3.zero, 0.65f);
            m_Highlight.color = Color.white;
            m_Highlight.DOFade(0, 0.65f);

            AudioManager.Play(AudioEvents.UnPromote);
            m_PS_Unpromote.Play();
        }

        /// <summary>
        /// Grows the circle to full size over 0.3 s. Assigning Color.white already makes the
        /// highlight opaque, so the fade to 1 leaves it fully shown.
        /// </summary>
        public void RemovePromotionEffect()
        {
            m_PromotionCircleHighlight.DOScale(Vector3.one, 0.3f);
            m_Highlight.color = Color.white;
            m_Highlight.DOFade(1, 0.3f);
        }

        public void GoldEffect()
        {
            m_GoldEffect.Play();
        }

        public void NecromancerEffect()
        {
            m_NecromancerEffect.Play();
        }

        public void ResurrectionStoneEffect()
        {
            m_ResurrectionStoneEffect.Play();
        }

        /// <summary>
        /// Uses the spawner overload that takes a colour, tinting the text with the library's final
        /// boss colour.
        /// </summary>
        public void FinalBossEffect()
        {
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["final-boss"]["ability"], Library.Instance.FinalBossColor);
        }

        /// <summary>
        /// Plays its particles and shows the localized enemy-turn-skipped text, a pattern that
        /// several gambit methods below repeat.
        /// </summary>
        public void ForkEffect()
        {
            m_ForkEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void EraserEffect()
        {
            m_EraserEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void KnifeEffect()
        {
            m_KnifeEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void MercenaryEffect()
        {
            m_MercenaryEffect.Play();
        }

        public void SquireEffect()
        {
            m_SquireEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void ThunderEffect()
        {
            m_ThunderEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void PinEffect()
        {
            m_PinEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void MimeEffect()
        {
            m_MimeEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void StallionEffect()
        {
            m_StallionEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        /// <summary>
        /// Builds the text by concatenation without localization; 3 coins gives "+$3", and a
        /// negative amount would read "+$-2".
        /// </summary>
        public void BugCatcherEffect(int coins)
        {
            m_BugCatcherEffect.Play();
            m_FloatingTextSpawner.Spawn("+" + "$" + coins);
        }

        public void BethEffect(int coin)
        {
            m_BethEffect.Play();
            m_FloatingTextSpawner.Spawn("+" + "$" + coin);
        }

        /// <summary>
        /// From here on, most methods just play the one serialized particle system whose name they
        /// share.
        /// </summary>
        public void GoatEffect()
        {
            m_GoatEffect.Play();
        }

        public void EmperorEffect()
        {
            m_EmperorEffect.Play();
        }

        public void ScapegoatEffect()
        {
            m_ScapegoatEffect.Play();
        }

        public void AphroditeEffect()
        {
            m_AphroditeEffect.Play();
        }

        public void KeyOfLifeEffect()
        {
            m_KeyOfLifeEffect.Play();
        }

        public void CEOEffect()
        {
            m_CEOEffect.Play();
        }

        public void MirrorEffect()
        {
            m_MirrorEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["copy"]);
        }

        public void MidasEffect()
        {
            m_MidasEffect.Play();
        }

        public void MorphEffect()
        {
            m_MorphEffect.Play();
        }

        public void NinjaEffect()
        {
            m_NinjaEffect.Play();
        }

        public void ChosenOneEffect()
        {
            m_ChosenEffect.Play();
        }

        public void WhiteCrownEffect()
        {
            m_WhiteCrownEffect.Play();
        }

        public void GravekeeperEffect()
        {
            m_Gravekeeper.Play();
        }

        public void SurvivorEffect()
        {
            m_SurvivorEffect.Play();
        }

        public void TemplarEffect()
        {
            m_TemplarEffect.Play();
        }

        public void ProtectorEffect()
        {
            m_ProtectorEffect.Play();
        }

        public void FireWatchEffect()
        {
            m_FirewatchEffect.Play();
        }

        public void ProliferationEffect()
        {
            m_ProliferationEffect.Play();
        }

        /// <summary>
        /// Shows a fixed "+$1" string rather than a computed amount.
        /// </summary>
        public void TheRoooookEffect()
        {
            m_TheRoooookEffect.Play();
            m_FloatingTextSpawner.Spawn("+$1");
        }

        public void ChineseOpeningEffect()
        {
            m_ChineseOpeningEffect.Play();
        }

        public void BerzerkerEffect()
        {
            m_BerzerkerEffect.Play();
        }

        public void LudoEffect()
        {
            m_LudoEffect.Play();
        }

        public void AxeEffect()
        {
            m_AxeEffect.Play();
        }

        public void DemonEffect()
        {
            m_DemonEffect.Play();
        }

        public void PoacherEffect()
        {
            m_PoacherEffect.Play();
        }

        public void SacrificeEffect()
        {
            m_SacrificeEffect.Play();
        }

        public void GreedEffect()
        {
            m_GreedEffect.Play();
        }

        public void ChronobreakEffect()
        {
            m_ChronoBreakEffect.Play();
        }

        public void GoldenTreasureEffect()
        {
            m_GoldenTreasureEffect.Play();
        }

        public void TwisterEffect()
        {
            m_TwisterEffect.Play();
        }

        public void CastlingEffect()
        {
            m_CastlingEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void ChrysalisEffect()
        {
            m_ChrysalisEffect.Play();
        }

        /// <summary>
        /// Pairs the particles with localized definitive-promotion text.
        /// </summary>
        public void MedalEffect()
        {
            m_MedalEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["definitive-promotion"]);
        }

        public void HorseshoeEffect()
        {
            m_Horseshoe.Play();
        }

        public void DainsleifEffect()
        {
            m_DainsleifEffect.Play();
        }

        public void ShieldEffect()
        {
            m_ShieldEffect.Play();
        }

        public void SuperHeroCapeEffect()
        {
            m_SuperHeroCapeEffect.Play();
        }

        public void BlackMaskEffect()
        {
            m_BlackMaskEffect.Play();
        }

        public void WhiteMaskEffect()
        {
            m_WhiteMaskEffect.Play();
        }

        public void FortuneWheelEffect()
        {
            m_FortuneWheelEffect.Play();
        }

        public void BananaPeelEffect()
        {
            m_BananaPeelEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void OuijaEffect()
        {
            m_PS_Ouija.Play();
        }

        /// <summary>
        /// Spawns the caller's text unchanged, without any localization lookup.
        /// </summary>
        public void SpawnText(string text)
        {
            m_FloatingTextSpawner.Spawn(text);
        }

        public void TrapperEffect()
        {
            m_TrapperEffect.Play();
        }

        public void HunterTrophyEffect()
        {
            m_HunterTrophyEffect.Play();
        }

        public void CowboyHorseEffect()
        {
            m_CowboyHorseEffect.Play();
        }

        public void SteelJawTrapEffect()
        {
            m_SteelJawTrapEffect.Play();
        }

        public void DinaEffect()
        {
            m_DinaEffect.Play();
        }

        public void DarkKnightEffect()
        {
            m_DarkKnightEffect.Play();
        }

        public void BunkerEffect()
        {
            m_BunkerEffect.Play();
        }

        public void BubbleShieldEffect()
        {
            m_BubbleShieldEffect.Play();
        }

        public void SeraphinEffect()
        {
            m_SeraphinEffect.Play();
        }

        public void PendantEffect()
        {
            m_PendantEffect.Play();
        }

        public void WeirdPotEffect()
        {
            m_WeirdPot.Play();
        }

        public void GoldenIdolEffect()
        {
            m_GoldenIdolEffect.Play();
        }

        public void WitchEffect()
        {
            m_WitchEffect.Play();
        }

        public void ValkyrieEffect()
        {
            m_ValkyrieEffect.Play();
        }

        public void IronMaidenEffect()
        {
            m_IronMaidenEffect.Play();
        }

        /// <summary>
        /// Spawns the text before playing the particles; both happen in the same frame.
        /// </summary>
        public void RoyalGuardEffect()
        {
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
            m_RoyalGuardEffect.Play();
        }

        public void CatapultEffect()
        {
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
            m_CatapultEffect.Play();
        }

        public void BaitEffect()
        {
            m_BaitEffect.Play();
        }

        public void OldShieldEffect()
        {
            m_OldShieldEffect.Play();
        }

        public void OldIdolEffect()
        {
            m_OldIdolEffect.Play();
        }

        public void BannerEffect()
        {
            m_BannerEffect.Play();
        }

        public void MakibishiEffect()
        {
            m_MakibishiEffect.Play();
        }

        public void WinterHelmetEffect()
        {
            m_WinterHelmetEffect.Play();
        }

        public void LichEffect()
        {
            m_LichEffect.Play();
        }

        public void ShootingStarEffect()
        {
            m_ShootingStarEffect.Play();
        }

        public void ShowSuperHeroLanding()
        {
            m_SuperHeroLandingEffect.Play();
        }

        public void GoldSeekerEffect()
        {
            m_GoldSeekerEffect.Play();
        }

        public void ChamberlainEffect()
        {
            m_ChamberlainEffect.Play();
        }
        public void ExorcistEffect()
        {
            m_ExorcistEffect.Play();
        }

        public void RelicEffect()
        {
            m_RelicEffect.Play();
        }

        public void WhipEffect()
        {
            m_WhipEffect.Play();
        }

        public void RearEffect()
        {
            m_RearEffect.Play();
        }

        public void ObstacleEffect()
        {
            m_ObstacleEffect.Play();
        }

        public void ShowPrincessEffect()
        {
            m_PrincessEffect.Play();
        }

        public void FrogEffect()
        {
            m_FrogEffect.Play();
            m_FloatingTextSpawner.Spawn((string)LocalizationManager.Instance.GetTraduction()["ingame"]["enemy-turn-skipped"]);
        }

        public void GluttonyEffect()
        {
            m_GluttonyEffect.Play();
        }

        public void ScoutEffect()
        {
            m_ScoutEffect.Play();
        }

        public void WreckingBallEffect()
        {
            m_WreckingBallEffect.Play();
        }

        public void MagicianEffect()
        {
            m_MagicianEffect.Play();
        }

        public void InvokerEffect()
        {
            m_InvokerEffect.Play();
        }

        public void CrumblerEffect()
        {
            m_CrumblerEffect.Play();
        }

        /// <summary>
        /// Hides the default sprite while the glitch object is active. Update keeps writing the
        /// sprite's colour meanwhile, which has no visible effect while the sprite is disabled.
        /// </summary>
        public void EnableGlitch()
        {
            m_DefaultSprite.enabled = false;
            m_GlitchEffect.SetActive(true);
        }

        public void DisableGlitch()
        {
            m_DefaultSprite.enabled = true;
            m_GlitchEffect.SetActive(false);
        }

        /// <summary>
        /// Timeline: the sprite rises half a unit over 0–0.5 s, the highlight fades in over 0.3–0.5
        /// s, then the highlight, shadow and sprite fade out over 0.5–1.0 s. m_Disappear is set
        /// before the sprite fade, so Update stops overwriting the sprite's alpha.
        /// </summary>
        public void PhantomDisappearEffect()
        {
            Color color = Color.white;
            color.a = 0;
            m_Highlight.color = color;
            m_Highlight.DOFade(1f, 0.2f).SetDelay(0.3f);
            m_Highlight.DOFade(0, 0.5f).SetDelay(0.5f);
            m_Disappear = true;
            m_Shadow.DOFade(0, 0.5f).SetDelay(0.5f);
            m_DefaultSprite.transform.DOLocalMove(Vector3.up * 0.5f, 0.5f).SetEase(Ease.OutQuad);
            m_DefaultSprite.DOFade(0, 0.5f).SetDelay(0.5f);
        }

        /// <summary>
        /// Shadow faded by PhantomDisappearEffect. Once m_Disappear is true, Update stops blending
        /// the sprite colour, and nothing in this class sets the flag back to false.
        /// </summary>
        [Header("PHANTOM EFFECT")]
        [SerializeField] private SpriteRenderer m_Shadow;
        [SerializeField] bool m_Disappear;

        /// <summary>
        /// Hides the piece after the delay by disabling renderers instead of fading them, so later
        /// alpha fades on those renderers show nothing until something enables them again. It does
        /// not set m_Disappear.
        /// </summary>
        public void Disappear(float delay)
        {
            StartCoroutine(CO_Disappear(delay));
        }

        IEnumerator CO_Disappear(float delay)
        {
            yield return new WaitForSeconds(delay);

            m_FadeTrap.enabled = false;
            m_FadeShield.enabled = false;
            m_FadeBenediction.enabled = false;

            m_DefaultSprite.enabled = false;
            m_Highlight.enabled = false;
            m_Icon_PROMOTION.enabled = false;
            m_Icon_BENEDICTION.enabled = false;
            m_IconTrap.enabled = false;
            m_Icon_SHIELD.enabled = false;
            m_Icon_Skull.enabled = false;
            m_Icon_Crumbler.enabled = false;
            m_Icon_Magician.enabled = false;
            m_Icon_Invoker.enabled = false;
            m_Icon_Clock.enabled = false;
            m_Shadow.enabled = false;
        }

        /// <summary>
        /// The jaws go opaque within 0.1 s and the jaw object is activated, then both halves slide
        /// to their targets from 0.25 s to 0.5 s while the default sprite fades out over the same
        /// window. The targets' localPosition values are used as the jaws' local positions, so the
        /// two line up only when they share a parent.
        /// </summary>
        public void FishPower()
        {
            m_JawTop.DOFade(1, 0.1f);
            m_JawDown.DOFade(1, 0.1f);

            m_JawGameObject.SetActive(true);

            m_JawTop.transform.DOLocalMove(m_JawTopPlaceToReach.localPosition, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.25f);
            m_JawDown.transform.DOLocalMove(m_JawDownPlaceToReach.localPosition, 0.25f).SetEase(Ease.OutQuad).SetDelay(0.25f);
            m_Disappear = true;
            m_DefaultSprite.DOFade(0, 0.25f).SetDelay(0.25f);
        }
        #endregion

        #region Chaos mode
        /// <summary>
        /// Fades the panel in and pops the number from zero scale, staggered by its value: offset 1
        /// starts at once and offset 4 waits 0.3 s, so the numbers appear in order.
        /// </summary>
        public void ShowChaosMode(int offset)
        {
            m_BrainHandModeCanvasGroup.DOKill();
            m_BrainHandModeCanvasGroup.DOFade(1, 0.2f);

            m_TXT_BrainHandMode.text = offset.ToString();
            m_TXT_BrainHandMode.transform.DOKill();
            m_TXT_BrainHandMode.transform.localScale = Vector3.zero;
            m_TXT_BrainHandMode.transform.DOScale(Vector3.one, 0.25f).SetDelay((offset - 1) * 0.1f).SetEase(Ease.OutQuad);
        }

        /// <summary>
        /// Fades the group out only; the text keeps its last value and scale.
        /// </summary>
        public void HideChaosMode()
        {
            m_BrainHandModeCanvasGroup.DOKill();
            m_BrainHandModeCanvasGroup.DOFade(0, 0.2f);
        }
        #endregion

        #region Debuffs
        /// <summary>
        /// Debuff text goes through this second spawner instead of m_FloatingTextSpawner.
        /// </summary>
        [Header("DEBUFF INFOS")]
        [SerializeField] private FloatingTextSpawner m_FloatingTextSpawnerUnpowered;

        /// <summary>
        /// Halos and particles for the protect and bless states, driven by ShowShield, HideShield,
        /// ShowBenediction and HideBenediction.
        /// </summary>
        [SerializeField] private SpriteRenderer m_HaloProtect;
        [SerializeField] private ParticleSystem m_PS_Unprotect;

        [SerializeField] private SpriteRenderer m_HaloBless;
        [SerializeField] private ParticleSystem m_PS_Unbless;

        /// <summary>
        /// Shows text only; the unbless particles are played by HideBenediction.
        /// </summary>
        public void UnBlessEffect()
        {
            m_FloatingTextSpawnerUnpowered.Spawn((string)LocalizationManager.Instance.GetTraduction()["gambit-feedback"]["unbless"]);
        }

        public void UnProtectEffect()
        {
            m_FloatingTextSpawnerUnpowered.Spawn((string)LocalizationManager.Instance.GetTraduction()["gambit-feedback"]["unprotect"]);
        }
        #endregion

        #region Chaos Mode
        [Header("CHAOS")]
        [SerializeField] private ChaosHightlightVisualEffect m_ChaosSelected;
        [SerializeField] private ChaosHightlightVisualEffect m_ChaosNotSelected;
        /// <summary>
        /// Initializes the highlight with the vote, then activates it. InstantChaosSelected
        /// activates it without re-initializing, so it shows whatever vote was set last.
        /// </summary>
        public void ShowChaosSelected(int vote)
        {
            m_ChaosSelected.Initialize(vote);
            InstantChaosSelected();
        }

        public void InstantChaosSelected()
        {
            m_ChaosSelected.gameObject.SetActive(true);
        }

        public void RemoveChaosSelected()
        {
            m_ChaosSelected.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same pattern for the not-selected highlight: initialize with the vote, then activate.
        /// </summary>
        public void ShowChaosNotSelected(int vote)
        {
            m_ChaosNotSelected.Initialize(vote);
            InstantChaosNotSelected();
        }

        public void InstantChaosNotSelected()
        {
            m_ChaosNotSelected.gameObject.SetActive(true);
        }

        public void RemoveChaosNotSelected()
        {
            m_ChaosNotSelected.gameObject.SetActive(false);
        }

        /// <summary>
        /// Delegates to the not-selected highlight's cross animation and does not activate that
        /// object itself.
        /// </summary>
        public void CantPlayFeedback()
        {
            m_ChaosNotSelected.BumpCross();
        }
        #endregion
    }
}
