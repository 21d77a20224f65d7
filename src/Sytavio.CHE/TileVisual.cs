/*
 * Drives the visual changes of one board tile through DOTween tweens, particle systems and
 * coroutines: rising onto and falling off the board, switching modifier overlays, flashing effect
 * bursts and showing tutorial hints. Appear records the tile's resting local position, and
 * ReAppear, Fall and SetUpAsFall move relative to it, so Appear has to run before them. The
 * modifier animations share one sequence: DefaultAnimation hides every overlay, UpgradeEffect
 * raises the tile's sorting layers and plays a glow, and a delayed coroutine then shows the chosen
 * overlay and clears IsModifying. A GameManager state listener and the exhaust strain together
 * decide when overlays are tinted as used and when they fade back to white.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sytavio.Audio;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class TileVisual : MonoBehaviour
    {
        /// <summary>
        /// Stays -1 until SetOrderInLayer is first called; that first value is kept as the order
        /// every temporary raise is later undone to.
        /// </summary>
        [SerializeField] private int m_DefaultOrderInLayer = -1;
        
        /// <summary>
        /// Set while a modifier animation runs and cleared by the coroutine that finally shows the
        /// overlay; being serialized, it also shows in the Inspector.
        /// </summary>
        [SerializeField] private bool m_IsModifying = false;
        
        [Header("REFERENCES")]
        [SerializeField] private SpriteRenderer m_TileRenderer;
        [SerializeField] private SpriteRenderer m_TileShadowRenderer;
        [SerializeField] private SpriteRenderer m_TileShadowPushed;
        [SerializeField] private SpriteRenderer m_TileShadowPushedShadow;
        [SerializeField] private SpriteRenderer m_TileFeedback;
        /// <summary>
        /// Easing shared by the rise in Appear and the drop in CO_Fall.
        /// </summary>
        [SerializeField] private AnimationCurve m_ApparitionCurve;
        [Header("TUTORIAL")]
        [SerializeField] private SpriteRenderer m_TutorialIndicator;
        [SerializeField] private SpriteRenderer m_PromotionTutorialIndicator;
        [Header("MODIFIED TILE REFERENCES")]
        [SerializeField] private SpriteRenderer m_ShieldVisual;
        [SerializeField] private SpriteRenderer m_GoldVisual;
        [SerializeField] private SpriteRenderer m_BenedictionVisual;
        [SerializeField] private SpriteRenderer m_HunterVisual;
        [SerializeField] private SpriteRenderer m_PhantomVisual;
        [SerializeField] private SpriteRenderer m_CursedVisual;
        [SerializeField] private SpriteRenderer m_ForkVisual;
        //Upgrade effect
        [Header("UPGRADE EFFECT")]
        [SerializeField] private SpriteRenderer m_Upgrade;
        /// <summary>
        /// When this shadow's fade-in completes, m_PS starts. This light set serves every modifier
        /// change except the curse.
        /// </summary>
        [SerializeField] private SpriteRenderer m_UpgradeShadow;
        [SerializeField] private ParticleSystem m_PS;
        /// <summary>
        /// Dark counterparts, used only when UpgradeEffect gets dark set, which in this class
        /// happens only from CurseAnimation.
        /// </summary>
        [Header("UPGRADE EFFECT DARK")]
        [SerializeField] private SpriteRenderer m_UpgradeDark;
        [SerializeField] private SpriteRenderer m_UpgradeShadowDark;
        [SerializeField] private ParticleSystem m_PSDark;
        //Effect
        [Header("FX EFFECT")]
        [SerializeField] private ParticleSystem m_PS_Gold;
        [SerializeField] private ParticleSystem m_PS_Benediction;
        [SerializeField] private ParticleSystem m_PS_Shield;
        [SerializeField] private ParticleSystem m_PS_Hunter;
        [SerializeField] private ParticleSystem m_PS_Phantom;
        [SerializeField] private ParticleSystem m_PS_Curse;
        [SerializeField] private ParticleSystem m_PS_Shaking;
        [SerializeField] private ParticleSystem m_PS_Crumbler;
        [SerializeField] private ParticleSystem m_PS_HeavyLanding;
        //Fx sub
        [Header("FX SPRITE EFFECT")]
        [SerializeField] private SpriteRenderer m_PS_GoldFadeEffect;
        [SerializeField] private SpriteRenderer m_PS_BlessFadeEffect;
        [SerializeField] private SpriteRenderer m_PS_ShieldFadeEffect;
        [SerializeField] private SpriteRenderer m_PS_HunterFadeEffect;
        [SerializeField] private SpriteRenderer m_PS_PhantomFadeEffect;
        [SerializeField] private SpriteRenderer m_PS_CurseFadeEffect;
        
        //Gambits fx
        [Header("FX EFFECT GAMBIT")]
        [SerializeField] private ParticleSystem m_PS_TemplatEffect;
        [SerializeField] private ParticleSystem m_PS_Fairy;
        [SerializeField] private ParticleSystem m_PS_PlagueMaskEffect;
        [SerializeField] private ParticleSystem m_PS_SunEffect;
        [SerializeField] private ParticleSystem m_PS_GoldenStairs;
        [SerializeField] private ParticleSystem m_PS_Alchemist;
        
        //STRAIN
        [Header("STRAIN")]
        [SerializeField] private Color m_UsedColor = Color.white;
        
        /// <summary>
        /// Resting local position captured by Appear; before Appear runs it is the zero vector, so
        /// ReAppear or a fall would move the tile relative to the origin.
        /// </summary>
        private Vector3 m_LocalPosition = Vector3.zero;

        public SpriteRenderer TileRenderer { get { return m_TileRenderer; } }

        public bool IsModifying { get { return m_IsModifying; } set { m_IsModifying = value; } }
        
        /// <summary>
        /// Pairs with OnDestroy; the handler is what fades exhausted overlays back to white at
        /// certain game states.
        /// </summary>
        void Start()
        {
            SingletonMonoBehaviour<GameManager>.Instance.onStateChanged += Behave;
        }

        void OnDestroy()
        {
            // The Unity object truth test skips unsubscribing when the manager is missing or
            // already destroyed.
            if (SingletonMonoBehaviour<GameManager>.Instance)
            {
                SingletonMonoBehaviour<GameManager>.Instance.onStateChanged -= Behave;
            }
        }

        /// <summary>
        /// Called on every state change but acts only for WIN and BOARD_PLACEMENT, fading the
        /// overlays back to white after 0.6 s.
        /// </summary>
        void Behave(State state)
        {
            if (state == State.WIN || state == State.BOARD_PLACEMENT)
            {
                // Unity will not start a coroutine on an inactive object, so a hidden tile keeps
                // its current tint.
                if (transform.gameObject.activeInHierarchy)
                {
                    StartCoroutine(CO_ResetColor());
                }
            }
        }

        /// <summary>
        /// Lays out the tile's renderers relative to one base order. With orderInLayer 5: drop
        /// shadow 4, tile and the pushed shadow's own shadow 5, pushed shadow and the six modifier
        /// overlays 6, feedback 7, shaking particles and upgrade glow 8. Only the first call is
        /// remembered as the default; if UpgradeEffect makes that first call, 15 becomes the
        /// default.
        /// </summary>
        public void SetOrderInLayer(int orderInLayer)
        {
            if (m_DefaultOrderInLayer == -1)
            {
                m_DefaultOrderInLayer = orderInLayer;
            }
            m_PS_Shaking.GetComponent<Renderer>().sortingOrder = orderInLayer + 3;
            TileRenderer.sortingOrder = orderInLayer;
            m_TileShadowPushed.sortingOrder = orderInLayer + 1;
            m_TileFeedback.sortingOrder = orderInLayer + 2;
            m_ShieldVisual.sortingOrder = orderInLayer + 1;
            m_BenedictionVisual.sortingOrder = orderInLayer + 1;
            m_HunterVisual.sortingOrder = orderInLayer + 1;
            m_PhantomVisual.sortingOrder = orderInLayer + 1;
            m_CursedVisual.sortingOrder = orderInLayer + 1;
            m_GoldVisual.sortingOrder = orderInLayer + 1;
            m_TileShadowPushedShadow.sortingOrder = orderInLayer;
            m_TileShadowRenderer.sortingOrder = orderInLayer - 1;
            m_Upgrade.sortingOrder = orderInLayer + 3;
            m_UpgradeShadow.sortingOrder = orderInLayer + 3;
        }

        /// <summary>
        /// Fades the fork overlay to 0.6 alpha in 0.1 s and back to 0 between 0.3 s and 0.5 s;
        /// killing earlier tweens first keeps a previous call's delayed fade-out from cutting the
        /// new flash short.
        /// </summary>
        public void CanBeCapturedFeedback()
        {
            m_ForkVisual.DOKill();
            m_ForkVisual.DOFade(.6f, .1f);
            m_ForkVisual.DOFade(0, .2f).SetDelay(.3f);
        }

        #region APPEARANCE  

        /// <summary>
        /// Drops the tile 8 units and makes tile and shadow transparent, then brings both back.
        /// With instant the fades have zero duration and the position is restored at once;
        /// otherwise each tile draws its own duration of 1 to 1.3 s, so tiles given the same delay
        /// still land at different moments.
        /// </summary>
        public void Appear(float delay, bool instant = false)
        {
            // Has to come before the downward offset, or the offset position would be stored as
            // the resting spot.
            m_LocalPosition = this.transform.localPosition;
            transform.localPosition += Vector3.down * 8;
            var colorTile = TileRenderer.color;
            var colorTileShadow = m_TileShadowRenderer.color;
            colorTile.a = 0;
            colorTileShadow.a = 0;
            TileRenderer.color = colorTile;
            m_TileShadowRenderer.color = colorTileShadow;

            if (instant)
            {
                TileRenderer.DOFade(1,0);
                m_TileShadowRenderer.DOFade(1,0);
                transform.localPosition = m_LocalPosition;
                
            }
            else
            {
                var time = UnityEngine.Random.Range(1f, 1.3f);
                TileRenderer.DOFade(1, time).SetDelay(delay);
                m_TileShadowRenderer.DOFade(1, time).SetDelay(delay);
                transform.DOLocalMove(m_LocalPosition, time).SetEase(m_ApparitionCurve).SetDelay(delay);
            }
        }

        /// <summary>
        /// Brings back a tile that was left 8 units down and transparent, for example by
        /// SetUpAsFall, over 0.8 to 1 s after the flow manager's replacement delay, with linear
        /// easing instead of the apparition curve. The sound's last argument is the delay plus the
        /// move time, e.g. 0.5 + 0.9 = 1.4 s.
        /// </summary>
        public void ReAppear()
        {
            var replacementDelay = SingletonMonoBehaviour<FlowManager>.Instance.TileReplacementDelay;
            var time = UnityEngine.Random.Range(0.8f, 1f);
            TileRenderer.DOFade(1, time).SetDelay(replacementDelay);
            m_TileShadowRenderer.DOFade(1, time).SetDelay(replacementDelay);
            transform.DOLocalMove(m_LocalPosition, time).SetEase(Ease.Linear).SetDelay(replacementDelay);
            AudioManager.Play(AudioEvents.Placement_Tile, false, default, default, default, replacementDelay + time);
        }

        [ContextMenu("FALL")]
        public void Fall()
        {
            // The wait comes from FlowManager's FallingTileDelay, the same value StopShakingEffect
            // waits for.
            StartCoroutine(CO_Fall(SingletonMonoBehaviour<FlowManager>.Instance.FallingTileDelay));
        }

        /// <summary>
        /// After the delay the tile sinks 8 units below its resting position and fades over a
        /// random 1 to 1.3 s; any piece on it is taken out of play within the same span.
        /// </summary>
        private IEnumerator CO_Fall(float delay)
        {
            yield return new WaitForSeconds(delay);
            var time = UnityEngine.Random.Range(1f, 1.3f);
            transform.DOLocalMove(m_LocalPosition + Vector3.down * 8, time).SetEase(m_ApparitionCurve);
            TileRenderer.DOFade(0, time);
            m_TileShadowRenderer.DOFade(0, time);
            // Only the first BasePieceBehaviour under the tile is handled; with none, only the
            // tile itself falls.
            var piece = GetComponentInChildren<BasePieceBehaviour>();
            if (piece == null)
            {
                yield break;
            }
            if (piece.Modifier.IsGolden)
            {
                piece.VisualEffect.RemoveGold();
            }
            // Disabling the collider takes the piece out of 2D physics queries while it fades, and
            // it is then drawn at the tile's own sorting order.
            piece.GetComponentInChildren<Collider2D>().enabled = false;
            piece.Renderer.sortingOrder = TileRenderer.sortingOrder;
            piece.GetComponent<PieceApparitionEffect>().Shadow.SetActive(false);
            piece.Renderer.DOFade(0, time);
            // The piece leaves the enemy list before OnFall fires, so listeners already see the
            // updated list.
            if (SingletonMonoBehaviour<EnemyManager>.Instance.EnemyPieces.Contains(piece))
                SingletonMonoBehaviour<EnemyManager>.Instance.EnemyPieces.Remove(piece);
            SingletonMonoBehaviour<PieceManager>.Instance.OnFall?.Invoke(piece);
            // The behaviour component is destroyed at the end of this frame, while the GameObject
            // and its renderer stay until the fade of time seconds ends.
            Destroy(piece);
            Destroy(piece.gameObject, time);
        }

        /// <summary>
        /// Puts the tile straight into the fallen state. Killing the transform and renderer tweens
        /// first stops an unfinished Appear, ReAppear or fall from moving or fading it afterwards;
        /// rotation is reset as well.
        /// </summary>
        public void SetUpAsFall()
        {
            transform.DOKill();
            TileRenderer.DOKill();
            m_TileShadowRenderer.DOKill();
            transform.localPosition = m_LocalPosition + Vector3.down * 8;
            transform.rotation = Quaternion.identity;
            TileRenderer.DOFade(0, 0);
            m_TileShadowRenderer.DOFade(0, 0);
        }
        #endregion

        #region MODIFICATION

        /// <summary>
        /// Shared pattern of the modifier animations: an inactive tile is left unchanged; otherwise
        /// every overlay is hidden, the glow plays, and the shield overlay appears after 1.2 s with
        /// the full animation or 0.6 s without it. Those are the moments the glow is fully opaque:
        /// in the full version it starts fading in at 0.6 + 0.2 = 0.8 s and ends at 1.2 s, in the
        /// short one it ends at 0.2 + 0.4 = 0.6 s.
        /// </summary>
        public void ShieldAnimation(bool showAnimation, BasePieceBehaviour pieceBehaviour = null)
        {
            if (!gameObject.activeInHierarchy)
                return;
            // Stays true until CO_EnableShield runs.
            IsModifying = true;
            var time = 1.2f;
            if (!showAnimation)
                time = 0.6f;
            DefaultAnimation();
            UpgradeEffect(showAnimation , pieceBehaviour);
            StartCoroutine(CO_EnableShield(time));
        }

        /// <summary>
        /// Shows the overlay once the glow covers the tile, then ends the modifying state.
        /// </summary>
        private IEnumerator CO_EnableShield(float delay)
        {
            yield return new WaitForSeconds(delay);
            IsModifying = false;
            m_ShieldVisual.enabled = true;
        }
        
        /// <summary>
        /// Same sequence as ShieldAnimation, ending with the gold overlay.
        /// </summary>
        public void GoldAnimation(bool showAnimation, BasePieceBehaviour pieceBehaviour = null)
        {
            if (!gameObject.activeInHierarchy)
                return;
            IsModifying = true;
            var time = 1.2f;
            if (!showAnimation)
                time = 0.6f;
            DefaultAnimation();
            UpgradeEffect(showAnimation,pieceBehaviour);
            StartCoroutine(CO_EnableGold(time));
        }
        
        private IEnumerator CO_EnableGold(float delay)
        {
            yield return new WaitForSeconds(delay);
            IsModifying = false;
            m_GoldVisual.enabled = true;
        }

        /// <summary>
        /// Same sequence as ShieldAnimation, ending with the benediction overlay.
        /// </summary>
        public void BenedictionAnimation(bool showAnimation, BasePieceBehaviour pieceBehaviour = null)
        {
            if (!gameObject.activeInHierarchy)
                return;
            IsModifying = true;
            var time = 1.2f;
            if (!showAnimation)
                time = 0.6f;
            DefaultAnimation();
            UpgradeEffect(showAnimation,pieceBehaviour);
            StartCoroutine(CO_EnableBenediction(time)); 
        }
        
        private IEnumerator CO_EnableBenediction(float delay)
        {
            yield return new WaitForSeconds(delay);
            IsModifying = false;
            m_BenedictionVisual.enabled = true;
        }
        
        /// <summary>
        /// Same sequence as ShieldAnimation, ending with the hunter overlay.
        /// </summary>
        public void HunterAnimation(bool showAnimation, BasePieceBehaviour pieceBehaviour = null)
        {
            if (!gameObject.activeInHierarchy)
                return;
            IsModifying = true;
            var time = 1.2f;
            if (!showAnimation)
                time = 0.6f;
            DefaultAnimation();
            UpgradeEffect(showAnimation,pieceBehaviour);
            StartCoroutine(CO_EnableHunter(time)); 
        }
        
        private IEnumerator CO_EnableHunter(float delay)
        {
            yield return new WaitForSeconds(delay);
            IsModifying = false;
            m_HunterVisual.enabled = true;
        }
        
        /// <summary>
        /// Same sequence as ShieldAnimation, ending with the phantom overlay.
        /// </summary>
        public void PhantomAnimation(bool showAnimation, BasePieceBehaviour pieceBehaviour = null)
        {
            if (!gameObject.activeInHierarchy)
                return;
            IsModifying = true;
            var time = 1.2f;
            if (!showAnimation)
                time = 0.6f;
            DefaultAnimation();
            UpgradeEffect(showAnimation,pieceBehaviour);
            StartCoroutine(CO_EnablePhantom(time));
        }
        
        private IEnumerator CO_EnablePhantom(float delay)
        {
            yield return new WaitForSeconds(delay);
            IsModifying = false;
            m_PhantomVisual.enabled = true;
        }
        
        private IEnumerator CO_EnableCurse(float delay)
        {
            yield return new WaitForSeconds(delay);
            IsModifying = false;
            m_CursedVisual.enabled = true;
        }
        
        /// <summary>
        /// Uses the dark glow. Unlike the other modifier animations, the hiding and the glow run
        /// before any active check and only the coroutine is guarded, so on an inactive tile the
        /// overlays are cleared and IsModifying is set but not cleared, and the cursed overlay
        /// stays hidden.
        /// </summary>
        public void CurseAnimation(bool showAnimation, BasePieceBehaviour pieceBehaviour = null)
        {
            DefaultAnimation();
            UpgradeEffect(showAnimation,pieceBehaviour,true);
            
            IsModifying = true;
            var time = 1.2f;
            if (!showAnimation)
                time = 0.6f;
            if (gameObject.activeInHierarchy)
                StartCoroutine(CO_EnableCurse(time));
        }
        
        /// <summary>
        /// Starts each overlay's 0.3 s fade back to white and then hides them all, so an overlay
        /// enabled 0.6 s or 1.2 s later shows untinted.
        /// </summary>
        public void DefaultAnimation()
        {
            ResetColor();
            m_GoldVisual.enabled = false;
            m_ShieldVisual.enabled = false;
            m_BenedictionVisual.enabled = false;
            m_HunterVisual.enabled = false;
            m_PhantomVisual.enabled = false;
            m_CursedVisual.enabled = false;
        }

        private IEnumerator CO_ResetColor()
        {
            yield return new WaitForSeconds(0.6f);
            ResetColor();
        }

        /// <summary>
        /// Kills pending tweens on each overlay first, so an earlier colour tween cannot keep
        /// running against the new 0.3 s fade to white.
        /// </summary>
        void ResetColor()
        {
            m_GoldVisual.DOKill();
            m_ShieldVisual.DOKill();
            m_BenedictionVisual.DOKill();
            m_HunterVisual.DOKill();
            m_PhantomVisual.DOKill();
            m_CursedVisual.DOKill();

            m_GoldVisual.DOColor(Color.white, 0.3f);
            m_ShieldVisual.DOColor(Color.white, 0.3f);
            m_BenedictionVisual.DOColor(Color.white, 0.3f);
            m_HunterVisual.DOColor(Color.white, 0.3f);
            m_PhantomVisual.DOColor(Color.white, 0.3f);
            m_CursedVisual.DOColor(Color.white, 0.3f);
        }

        /// <summary>
        /// Plays the glow as a long or a short sequence while the tile's layers sit at 15. With
        /// showAnimation: rise 0.4 units from 0 to 0.6 s, shake 0.6 to 1.4 s, glow in 0.8 to 1.2 s
        /// with particles at 1.2 s, punch and glow out from 1.4 s, then layers restored and the
        /// return move from 2.4 to 3.0 s. Without it the glow is opaque at 0.6 s, gone by 1.1 s,
        /// and the layers reset at 1 s.
        /// </summary>
        void UpgradeEffect(bool showAnimation, BasePieceBehaviour piece, bool dark = false)
        {
            // With no piece passed in, the first piece under the tile is used, if there is one.
            if (piece == null)
            {
                piece = GetComponentInChildren<BasePieceBehaviour>();
            }
            if (showAnimation)
            {
                if (piece)
                {
                    //VFX au dessus des pieces
                    piece.ChangeOrderEffect(3);
                }
                SetOrderInLayer(15);
                // Taken before the rise, so the move at 2.4 s returns the tile to this spot after
                // the rise and shake.
                Vector3 originalPosition = transform.localPosition;

                if (dark)
                {
                    transform.DOLocalMove(originalPosition + Vector3.up * 0.4f, 0.6f).SetEase(Ease.OutSine)
                        .OnComplete(_UpgradeEffectDark);
                    // Only the dark path plays a sound here; the light path gets its sound from
                    // _UpgradeEffect once the rise completes.
                    AudioManager.Play(AudioEvents.S_CursedTile_Used, false, UnityEngine.Random.Range(0.9f, 1.2f), default, 0, 1.2f);
                }
                else
                {
                    transform.DOLocalMove(originalPosition + Vector3.up * 0.4f, 0.6f).SetEase(Ease.OutSine)
                        .OnComplete(_UpgradeEffect);
                }
                // Starts as the 0.6 s rise ends and lasts 0.8 s.
                transform.DOShakePosition(0.8f, .1f, 100, 90, false, true).SetDelay(0.6f).SetEase(Ease.Linear);

                StartCoroutine(CO_ResetOrderInLayer(2.4f));

                transform.DOLocalMove(originalPosition, 0.6f).SetDelay(2.4f)
                    .SetEase(Ease.OutSine);
            }
            else
            {
                if (piece)
                {
                    //VFX au dessus des pieces
                    piece.ChangeOrderEffect(1.30f);
                }

                SetOrderInLayer(15);
                // The dark glow never plays the transformation sound; the light one stays silent
                // only while the game is in LOAD_RUN.
                if (dark)
                {
                    _UpgradeEffectDark();
                }
                
                else if (SingletonMonoBehaviour<GameManager>.Instance.CurrentState == State.LOAD_RUN)
                {
                    _UpgradeEffectNoSound();
                }
                else
                {
                    _UpgradeEffect();
                }
                
                // An inactive tile cannot start the coroutine, so its default order is restored at
                // once instead.
                if (gameObject.activeInHierarchy)
                    StartCoroutine(CO_ResetOrderInLayer(1));
                else
                {
                    SetOrderInLayer(m_DefaultOrderInLayer);
                }
            }
        }

        void _UpgradeEffect()
        {
            _UpgradeEffectNoSound();
            AudioManager.Play(AudioEvents.TileTransformation, false, default,default,0,.8f);
        }
        
        /// <summary>
        /// Timing counts from this call, which in the animated path is 0.6 s after UpgradeEffect:
        /// glow in from 0.2 to 0.6 s, particles when the shadow's fade ends, punch and fade-out
        /// both from 0.8 s.
        /// </summary>
        void _UpgradeEffectNoSound()
        {
            
            m_Upgrade.DOFade(1, 0.4f).SetDelay(0.2f);
            m_UpgradeShadow.DOFade(1, 0.4f).SetDelay(0.2f).OnComplete(PlayParticle);
            transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10, 1f).SetDelay(0.8f);
            m_Upgrade.DOFade(0, 0.3f).SetDelay(0.8f);
            m_UpgradeShadow.DOFade(0, 0.3f).SetDelay(0.8f);
        }

        /// <summary>
        /// Same timing as _UpgradeEffectNoSound, with the dark renderers and particles.
        /// </summary>
        void _UpgradeEffectDark()
        {
            m_UpgradeDark.DOFade(1, 0.4f).SetDelay(0.2f);
            m_UpgradeShadowDark.DOFade(1, 0.4f).SetDelay(0.2f).OnComplete(PlayParticleDark);
            transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10, 1f).SetDelay(0.8f);
    
            m_UpgradeDark.DOFade(0, 0.3f).SetDelay(0.8f);
            m_UpgradeShadowDark.DOFade(0, 0.3f).SetDelay(0.8f);
        }

        void PlayParticle()
        {
            m_PS.Play();
        }
        void PlayParticleDark()
        {
            m_PSDark.Play();
        }

        /// <summary>
        /// Restores the first order ever recorded, not whatever order the tile had just before the
        /// raise.
        /// </summary>
        private IEnumerator CO_ResetOrderInLayer(float delay)
        {
            yield return new WaitForSeconds(delay);
            SetOrderInLayer(m_DefaultOrderInLayer);
        }
        
        #endregion

        #region  PS

        /// <summary>
        /// Burst and sprite flash for a triggered gold tile; under the TILE_EXHAUST strain the gold
        /// overlay is also tinted as used 1 s later. The five effect methods below follow the same
        /// shape for their own tile type.
        /// </summary>
        public void GoldEffect()
        {
            m_PS_Gold.Play();
            TileEffect(m_PS_GoldFadeEffect);
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
                ExhaustTile(TileType.GOLD);
        }
        
        public void ShieldEffect()
        {
            m_PS_Shield.Play();
            TileEffect(m_PS_ShieldFadeEffect);
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
                ExhaustTile(TileType.SHIELD);
        }

        public void BenedictionEffect()
        {
            m_PS_Benediction.Play();
            TileEffect(m_PS_BlessFadeEffect);
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
                ExhaustTile(TileType.BENEDICTION);
        }

        public void HunterEffect()
        {
            m_PS_Hunter.Play();
            TileEffect(m_PS_HunterFadeEffect);
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
                ExhaustTile(TileType.HUNTER);
        }

        public void PhantomEffect()
        {
            m_PS_Phantom.Play();
            TileEffect(m_PS_PhantomFadeEffect);
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
                ExhaustTile(TileType.PHANTOM);
        }
        public void CurseEffect()
        {
            m_PS_Curse.Play();
            TileEffect(m_PS_CurseFadeEffect);
            if (SingletonMonoBehaviour<StrainManager>.Instance.ActivatedStrain[Strain.TILE_EXHAUST])
                ExhaustTile(TileType.CURSED);
        }

        public void ExhaustTile(TileType type)
        {
            StartCoroutine(CO_ExhaustTile(type));
        }

        /// <summary>
        /// As a coroutine, an unknown type throws only when it resumes 1 s later, not in
        /// ExhaustTile's call.
        /// </summary>
        private IEnumerator CO_ExhaustTile(TileType type)
        {
            // The 1 s wait outlasts TileEffect's flash, which ends at 0.8 s.
            yield return new WaitForSeconds(1f);
            switch (type)
            {
                case TileType.GOLD:
                    // A direct colour write with no tween; ResetColor later fades it back to
                    // white.
                    m_GoldVisual.color = m_UsedColor;
                    break;
                case TileType.BENEDICTION:
                    m_BenedictionVisual.color = m_UsedColor;
                    break;
                case TileType.SHIELD:
                    m_ShieldVisual.color = m_UsedColor;
                    break;
                case TileType.HUNTER:
                    m_HunterVisual.color = m_UsedColor;
                    break;
                case TileType.PHANTOM:
                    m_PhantomVisual.color = m_UsedColor;
                    break;
                case TileType.CURSED:
                    m_CursedVisual.color = m_UsedColor;
                    break;
                // NULL leaves every overlay unchanged; any type without a case throws.
                case TileType.NULL:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        /// <summary>
        /// Flashes the sprite in over 0.3 s and out again from 0.5 s to 0.8 s.
        /// </summary>
        void TileEffect(SpriteRenderer tileFadeEffect)
        {
            tileFadeEffect.DOFade(1, 0.3f);
            tileFadeEffect.DOFade(0, 0.3f).SetDelay(0.5f);
        }
        
        public void ShakingEffect()
        {
            m_PS_Shaking.Play();
        }
        
        /// <summary>
        /// Waits the same FallingTileDelay that Fall uses, so when both start together the
        /// particles stop as the tile begins to drop.
        /// </summary>
        public void StopShakingEffect()
        {
            StartCoroutine(CO_StopShakingEffect(SingletonMonoBehaviour<FlowManager>.Instance.FallingTileDelay));
        }

        private IEnumerator CO_StopShakingEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_PS_Shaking.Stop();
        }

        /// <summary>
        /// The particle-only methods from here play just their own system and touch no other state.
        /// </summary>
        public void TemplarEffect()
        {
            m_PS_TemplatEffect.Play();
        }
        public void FairyEffect()
        {
            m_PS_Fairy.Play();
        }

        public void PlagueMaskEffect()
        {
            m_PS_PlagueMaskEffect.Play();
        }
        public void SunEffect()
        {
            m_PS_SunEffect.Play();
        }

        public void GoldenStairsEffect()
        {
            m_PS_GoldenStairs.Play();
        }
        
        public void AlchemistEffect()
        {
            m_PS_Alchemist.Play();
        }

        public void CrumblerEffect()
        {
            m_PS_Crumbler.Play();
        }
        public void HeavyLandingEffect()
        {
            m_PS_HeavyLanding.Play();
        }
        #endregion
        #region TUTORIAL
        /// <summary>
        /// The tutorial hint fades to 0.6 alpha over 0.3 s; both show and hide kill the running
        /// tween first, so the last call decides the final alpha.
        /// </summary>
        public void ShowTutorial()
        {
            m_TutorialIndicator.DOKill();
            m_TutorialIndicator.DOFade(0.6f, 0.3f);
        }

        public void HideTutorial()
        {
            m_TutorialIndicator.DOKill();
            m_TutorialIndicator.DOFade(0, 0.3f);
        }
        /// <summary>
        /// Same as the tutorial hint, for the promotion indicator.
        /// </summary>
        public void ShowTutorialPromotion()
        {
            m_PromotionTutorialIndicator.DOKill();
            m_PromotionTutorialIndicator.DOFade(0.6f, 0.3f);
        }

        public void HideTutorialPromotion()
        {
            m_PromotionTutorialIndicator.DOKill();
            m_PromotionTutorialIndicator.DOFade(0, 0.3f);
        }
        #endregion
    }
}
