/*
 * Drives full-screen border overlays and particle effects for game events. Start subscribes
 * handlers to manager singletons, and OnDestroy removes them, checking that each manager still
 * exists. Most handlers kill any tween running on one Image, then queue a fade up and a delayed
 * fade back to zero, and they skip this when the BorderEffect setting is off. A skip counter,
 * shared by the skip handlers and the state handler, sets the skip particle rate and overlay alpha
 * and is copied into ChessDataManager.FlowIndex so it can be restored after a run loads. Update
 * pulses the scale of three overlays every frame.
 */
using System;
using System.Collections;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using AudioManager = Sytavio.Module.Audio.AudioManager;


namespace Sytavio.CHE
{
    public class CanvasVisualFeedbacks : MonoBehaviour
    {
        [SerializeField] private Image m_FeedbackCapture;
        [SerializeField] private Image m_FeedbackSettings;
        [SerializeField] private Image m_FeedbackPromotion;
        [SerializeField] private ParticleSystem m_PS_Promotion;
        [SerializeField] private Image m_ImageSkip;
        [SerializeField] private SpriteRenderer m_FeedbackSkip;
        [SerializeField] private ParticleSystem m_PS_Skip;
        /// <summary>
        /// Counts enemy skips since the last enemy play. It indexes m_FlowEmissionCount and scales
        /// the skip overlays' alpha by 0.15 per step. OnPlay resets it to zero, and so do the end
        /// and placement states.
        /// </summary>
        [SerializeField] private int m_SkipIncrementIndex = 0;
        /// <summary>
        /// Particle emission rate for each skip count, where entry 0 applies when no skip has
        /// happened. Counts past the last entry reuse that last rate.
        /// </summary>
        [SerializeField] private int[] m_FlowEmissionCount = new int[4];

        [SerializeField] private Image m_BenedictionFeedback;
        [SerializeField] private Image m_ProtectiveFeedback;
        [SerializeField] private Image m_GoldenFeedback;
        [SerializeField] private Image m_PhantomFeedback;
        [SerializeField] private Image m_HunterFeedback;
        [SerializeField] private Image m_CursedFeedback;
        
        [SerializeField] private Image m_UnlockGambitFeedback;
        

        private void Start()
        {
            // Every handler added here has a matching removal in OnDestroy. A subscription added
            // without its removal would leave the manager calling into this destroyed component.
            SelectionManager.Instance.OnCapture += Feedback;
            GameManager.Instance.onStateChanged += FeedbackPromotion;
            PromotionManager.Instance.OnPromotePlayer += StopFeedbackPromotion;
            EnemyManager.Instance.OnSkip += IncreaseSkipFeedback;
            EnemyManager.Instance.OnPlay += RemoveSkipFeedback;

            TileManager.Instance.OnBenedictionTileUsed += BenedictionFeedback;
            TileManager.Instance.OnGoldenTileUsed += GoldenFeedback;
            TileManager.Instance.OnProtectiveTileUsed += ProtectiveFeedback;
            TileManager.Instance.OnHunterTileUsed += HunterFeedback;
            TileManager.Instance.OnPhantomTileUsed += PhantomFeedback;
            TileManager.Instance.OnCursedTileUsed += CursedFeedback;

            PieceManager.Instance.OnBuyPiece += FeedbackBuy;
            // FeedbackBuy has three overloads: no argument, TokenType and PieceType. Each event
            // binds to the overload that matches its delegate type.
            GambitManager.Instance.OnBuyGambit += FeedbackBuy;
            ChessDataManager.Instance.OnTokenBuy += FeedbackBuy;
            ChessDataManager.Instance.OnIncreasePieceLimit += FeedbackBuy;
            TileManager.Instance.OnPlaceTile += FeedbackPlaceTile;

            InterfaceManager.Instance.OnShowGambit += OnShowGambit;
            InterfaceManager.Instance.OnHideGambit += OnHideGambit;
            InterfaceManager.Instance.OnCheckSettingsBorderEffect += SettingsFeedbacks;
        }

        private void OnDestroy()
        {
            // A destroyed UnityEngine.Object converts to false, so managers already torn down at
            // scene unload are skipped rather than dereferenced.
            if (SelectionManager.Instance) SelectionManager.Instance.OnCapture -= Feedback;
            if (PromotionManager.Instance) PromotionManager.Instance.OnPromotePlayer -= StopFeedbackPromotion;
            if (GameManager.Instance) GameManager.Instance.onStateChanged -= FeedbackPromotion;
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.OnSkip -= IncreaseSkipFeedback;
                EnemyManager.Instance.OnPlay -= RemoveSkipFeedback;
            }

            if (TileManager.Instance)
            {
                TileManager.Instance.OnBenedictionTileUsed -= BenedictionFeedback;
                TileManager.Instance.OnGoldenTileUsed -= GoldenFeedback;
                TileManager.Instance.OnProtectiveTileUsed -= ProtectiveFeedback;
                TileManager.Instance.OnHunterTileUsed -= HunterFeedback;
                TileManager.Instance.OnPhantomTileUsed -= PhantomFeedback;
                TileManager.Instance.OnCursedTileUsed -= CursedFeedback;
                TileManager.Instance.OnPlaceTile -= FeedbackPlaceTile;
            }

            if (PieceManager.Instance) PieceManager.Instance.OnBuyPiece -= FeedbackBuy;
            if (GambitManager.Instance) GambitManager.Instance.OnBuyGambit -= FeedbackBuy;
            if (ChessDataManager.Instance)
            {
                ChessDataManager.Instance.OnTokenBuy -= FeedbackBuy;
                ChessDataManager.Instance.OnIncreasePieceLimit -= FeedbackBuy;
            }

            if (InterfaceManager.Instance)
            {
                InterfaceManager.Instance.OnShowGambit -= OnShowGambit;
                InterfaceManager.Instance.OnHideGambit -= OnHideGambit;
                InterfaceManager.Instance.OnCheckSettingsBorderEffect -= SettingsFeedbacks;
            }
        }

        /// <summary>
        /// The tile handlers ignore their arguments, which lets CO_FeedbackPlaceTile call them with
        /// nulls. DOKill first cancels a pending fade-out from an earlier trigger. Both tweens
        /// start at once, so the overlay reaches 0.6 at 0.2s, holds, then fades from 0.5s to 0 at
        /// 0.7s.
        /// </summary>
        private void BenedictionFeedback(BasePieceBehaviour a, TileBehaviour __)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_BenedictionFeedback.DOKill();
            m_BenedictionFeedback.DOFade(0.6f, 0.2f);
            m_BenedictionFeedback.DOFade(0f, 0.2f).SetDelay(0.5f);
        }

        private void GoldenFeedback(BasePieceBehaviour a, TileBehaviour __)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_GoldenFeedback.DOKill();
            m_GoldenFeedback.DOFade(0.6f, 0.2f);
            m_GoldenFeedback.DOFade(0f, 0.2f).SetDelay(0.5f);
        }

        private void ProtectiveFeedback(BasePieceBehaviour a, TileBehaviour __)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_ProtectiveFeedback.DOKill();
            m_ProtectiveFeedback.DOFade(0.6f, 0.2f);
            m_ProtectiveFeedback.DOFade(0f, 0.2f).SetDelay(0.5f);
        }

        private void HunterFeedback(BasePieceBehaviour a, TileBehaviour __)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_HunterFeedback.DOKill();
            m_HunterFeedback.DOFade(0.6f, 0.2f);
            m_HunterFeedback.DOFade(0f, 0.2f).SetDelay(0.5f);
        }

        private void PhantomFeedback(BasePieceBehaviour a, TileBehaviour __)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_PhantomFeedback.DOKill();
            m_PhantomFeedback.DOFade(0.6f, 0.2f);
            m_PhantomFeedback.DOFade(0f, 0.2f).SetDelay(0.5f);
        }

        private void CursedFeedback(BasePieceBehaviour a, TileBehaviour __)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_CursedFeedback.DOKill();
            m_CursedFeedback.DOFade(0.6f, 0.2f);
            m_CursedFeedback.DOFade(0f, 0.2f).SetDelay(0.5f);
        }

        /// <summary>
        /// PingPong(Time.time * 0.1, 0.2) climbs from 0 to 0.2 over two seconds and falls back over
        /// two more. The skip sprite therefore scales between 1.9 and 2.1, and the other two
        /// between 0.9 and 1.1. With BorderEffect off the scales stay at their last values.
        /// </summary>
        private void Update()
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_FeedbackSkip.transform.localScale = Vector3.one * (Mathf.PingPong(Time.time * 0.1f, 0.2f) + 1.9f);
            m_FeedbackPromotion.transform.localScale = Vector3.one * (Mathf.PingPong(Time.time * 0.1f, 0.2f) + 0.9f);
            m_ImageSkip.transform.localScale = Vector3.one * (Mathf.PingPong(Time.time * 0.1f, 0.2f) + 0.9f);
        }

        private void IncreaseSkipFeedback()
        {
            m_SkipIncrementIndex++;
            UpdateFeedbackSkip();
        }

        private void RemoveSkipFeedback()
        {
            m_SkipIncrementIndex = 0;
            UpdateFeedbackSkip();
        }

        private void UpdateFeedbackSkip()
        {
            // A count within the array picks its own rate; for example, with four entries a count
            // of 2 uses entry 2.
            if (m_SkipIncrementIndex < m_FlowEmissionCount.Length)
            {
                var emission = m_PS_Skip.emission;
                emission.rateOverTime = new ParticleSystem.MinMaxCurve(m_FlowEmissionCount[m_SkipIncrementIndex]);
            }
            else if (m_SkipIncrementIndex <= 0)
            {
                var emission = m_PS_Skip.emission;
                emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
            }
            else
            {
                // A count beyond the array clamps to the last entry; with four entries a count of
                // 6 uses index Min(6, 3) = 3.
                var emission = m_PS_Skip.emission;
                emission.rateOverTime = new ParticleSystem.MinMaxCurve(
                    m_FlowEmissionCount[Mathf.Min(m_SkipIncrementIndex, m_FlowEmissionCount.Length - 1)]);
            }

            m_ImageSkip.DOKill();
            m_FeedbackSkip.DOKill();
            // The alpha keeps rising with the count, with no clamp here. Three skips give 0.45,
            // and seven give 1.05.
            m_FeedbackSkip.DOFade(0.15f * m_SkipIncrementIndex, 0.3f);
            m_ImageSkip.DOFade(0.15f * m_SkipIncrementIndex, 0.3f);
            // Saving the count here lets FeedbackPromotion restore it when the state moves from
            // LOAD_RUN to INGAME.
            SingletonMonoBehaviour<ChessDataManager>.Instance.FlowIndex = m_SkipIncrementIndex;
        }

        /// <summary>
        /// Entering PROMOTION plays the choir and the looping promotion sound and sets particles to
        /// 300 per second whatever the setting. The overlay fades to 0.3 over one second only when
        /// BorderEffect is on. Any other state runs StopFeedbackPromotion, so every non-promotion
        /// state change also stops the loop audio and zeroes these particles.
        /// </summary>
        private void FeedbackPromotion(State state)
        {
            if (state == State.PROMOTION)
            {
                AudioManager.Play(AudioEvents.Choir, false, null, 0.5f, 0f, 0f);
                AudioManager.Play(AudioEvents.PromotionLoop, true, 1.2f, null, 0.25f, 0f);
                if (DataManager.Instance.SettingData.BorderEffect)
                {
                    m_FeedbackPromotion.DOKill();
                    m_FeedbackPromotion.DOFade(0.3f, 1f);
                }

                var emission = m_PS_Promotion.emission;
                emission.rateOverTime = new ParticleSystem.MinMaxCurve(300);
            }
            else
            {
                StopFeedbackPromotion(PieceType.NONE);

                var emission = m_PS_Promotion.emission;
                emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
            }


            // Resetting here also writes 0 into FlowIndex through UpdateFeedbackSkip.
            if (state == State.WIN || state == State.LOSE || state == State.BOARD_PLACEMENT || state == State.NULL)
            {
                RemoveSkipFeedback();
            }

            // On LOAD_RUN to INGAME, the else branch above has already run. Then the saved
            // FlowIndex is read back, and the skip particles and overlays are rebuilt from it.
            if (SingletonMonoBehaviour<GameManager>.Instance.PreviousState == State.LOAD_RUN && state == State.INGAME)
            {
                m_SkipIncrementIndex = ChessDataManager.Instance.FlowIndex;
                UpdateFeedbackSkip();
            }
        }

        /// <summary>
        /// The PieceType argument is unused, which is why the state handler passes PieceType.NONE.
        /// The fade-out runs without the BorderEffect check, so the overlay clears even if the
        /// setting changed during promotion.
        /// </summary>
        private void StopFeedbackPromotion(PieceType a)
        {
            m_FeedbackPromotion.DOKill();
            m_FeedbackPromotion.DOFade(0f, 1f);
            AudioManager.Stop(AudioEvents.PromotionLoop, 0.25f);
        }

        private void Feedback(BasePieceBehaviour basePieceBehaviour, BasePieceBehaviour pieceBehaviour,
            TileBehaviour arg3)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            // The overlay fades in from 0.3s and reaches 0.1 at 0.95s. The second tween then fades
            // it to 0 between 1s and 2s.
            m_FeedbackCapture.DOKill();
            m_FeedbackCapture.DOFade(0.1f, 0.65f).SetDelay(0.3f);
            m_FeedbackCapture.DOFade(0f, 1f).SetDelay(1f);
        }

        private void FeedbackBuy()
        {
        }

        private void SettingsFeedbacks()
        {
            // SetUpdate(UpdateType.Normal, true) runs these tweens on unscaled time, so they still
            // animate when Time.timeScale is zero. No BorderEffect check is made here.
            m_FeedbackSettings.DOKill();
            m_FeedbackSettings.DOFade(0.05f, 0.25f).SetUpdate(UpdateType.Normal, true);
            m_FeedbackSettings.DOFade(0f, 1f).SetDelay(0.35f).SetUpdate(UpdateType.Normal, true);
        }

        private void FeedbackBuy(TokenType a)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            // Reuses the capture overlay with shorter timing: it reaches 0.1 at 0.25s and fades
            // out from 0.4s to 1.4s.
            m_FeedbackCapture.DOKill();
            m_FeedbackCapture.DOFade(0.1f, 0.25f);
            m_FeedbackCapture.DOFade(0f, 1f).SetDelay(0.4f);
        }

        private void FeedbackBuy(PieceType a)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_FeedbackCapture.DOKill();
            m_FeedbackCapture.DOFade(0.1f, 0.25f);
            m_FeedbackCapture.DOFade(0f, 1f).SetDelay(0.4f);
        }

        private void FeedbackPlaceTile(TileType tileType)
        {
            // The coroutine runs on this MonoBehaviour, so Unity stops it if this object is
            // disabled or destroyed before the delay ends.
            this.StartCoroutine(CO_FeedbackPlaceTile(tileType));
        }

        private IEnumerator CO_FeedbackPlaceTile(TileType tileType)
        {
            // The flash starts 1.4 seconds after placement. A repeat within that time queues
            // another flash, and its DOKill restarts the overlay.
            yield return new WaitForSeconds(1.4f);
            switch (tileType)
            {
                case TileType.GOLD:
                    GoldenFeedback(null, null);
                    break;
                case TileType.BENEDICTION:
                    BenedictionFeedback(null, null);
                    break;
                case TileType.SHIELD:
                    ProtectiveFeedback(null, null);
                    break;
                case TileType.HUNTER:
                    HunterFeedback(null, null);
                    break;
                case TileType.PHANTOM:
                    PhantomFeedback(null, null);
                    break;
                // A placed CURSED tile logs an error instead of flashing, and NULL is ignored. Any
                // unlisted value throws, which ends this coroutine.
                case TileType.CURSED:
                    Debug.LogError("This can't happen");
                    break;
                case TileType.NULL:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tileType), tileType, null);
            }
        }

        private void OnShowGambit(Rarity rarity)
        {
            if (!DataManager.Instance.SettingData.BorderEffect)
            {
                return;
            }

            m_UnlockGambitFeedback.DOKill();
            // The colour's alpha is set to 0.4, so DOColor tweens hue and opacity together over
            // 0.4s.
            var color = SingletonMonoBehaviour<Library>.Instance.ColorPerRarity[rarity].MainColor;
            color.a = 0.4f;
            m_UnlockGambitFeedback.DOColor(color, 0.4f);
        }

        private void OnHideGambit()
        {
            m_UnlockGambitFeedback.DOKill();
            // Hiding has no BorderEffect check, so an overlay shown before the setting was turned
            // off still fades out.
            m_UnlockGambitFeedback.DOFade(0, 0.2f);
        }
    }
}
