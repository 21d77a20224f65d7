/*
 * Sets the scene's visual mood from game state: camera background colour and orthographic size,
 * ambient particle colours, the panning background image's material, and the post-process strain
 * effects. Start subscribes Behave to GameManager.onStateChanged, and Behave picks a music track
 * and an Ambiance preset for each state, using a 0.1 s coroutine delay for board placement and
 * resumed runs. A single preset goes through ChangeAmbiance(Ambiance, bool) and then
 * _ChangeAmbiance, while the two-preset overload blends a start and end preset by a factor. Tween
 * handles are kept in fields, and StopAllCoroutines is called, so each new change cancels the one
 * still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class AmbianceManager : SingletonMonoBehaviour<AmbianceManager>
    {
        // AMBIANCES
        // DEFAULT
        public Ambiance m_DefaultAmbiance;
        /// <summary>
        /// This pair (m_DefaultAmbiance and m_EndDefaultAmbiance) is the start and end of the
        /// current progression blend. DefaultAmbiance and the boss context-menu methods overwrite
        /// both from the numbered pairs below, so inspector values here only matter until the first
        /// such call.
        /// </summary>
        public Ambiance m_EndDefaultAmbiance;
        /// <summary>
        /// Numbered pairs selected by boss in DefaultAmbiance: CLOCK uses 1, PORTAL 2, MASK 3,
        /// COMPUTER 4, GEISHA 5, DEER 6, FISH 7, FINAL 8.
        /// </summary>
        public Ambiance m_DefaultAmbiance_1;
        public Ambiance m_EndDefaultAmbiance_1;
        public Ambiance m_DefaultAmbiance_2;
        public Ambiance m_EndDefaultAmbiance_2;
        public Ambiance m_DefaultAmbiance_3;
        public Ambiance m_EndDefaultAmbiance_3;
        public Ambiance m_DefaultAmbiance_4;
        public Ambiance m_EndDefaultAmbiance_4;
        public Ambiance m_DefaultAmbiance_5;
        public Ambiance m_EndDefaultAmbiance_5;
        public Ambiance m_DefaultAmbiance_6;
        public Ambiance m_EndDefaultAmbiance_6;
        public Ambiance m_DefaultAmbiance_7;
        public Ambiance m_EndDefaultAmbiance_7;
        public Ambiance m_DefaultAmbiance_8;
        public Ambiance m_EndDefaultAmbiance_8;

        public Ambiance m_MainMenuAmbiance;
        public Ambiance m_LoseAmbiance;
        public Ambiance m_SelectionWheelAmbiance;
        public Ambiance m_CollectionAmbiance;
        public Ambiance m_GachaponAmbiance;
        public Ambiance m_ChessWheelAmbiance;
        public Ambiance m_ShopAmbiance;
        public Ambiance m_PachinkoAmbiance;
        public Ambiance m_SettingsAmbiance;
        public Ambiance m_CreditAmbiance;
        public Ambiance m_ResultAmbiance;
        public Ambiance m_GeishaAmbiance;


        [Header("MASK AMBIANCES")]
        public Ambiance m_MaskWhiteAmbiance;
        public Ambiance m_MaskBlackAmbiance;


        /// <summary>
        /// In the SHOP state, the camera size comes from this array indexed by
        /// BoardManager.Instance.ColumnAdded. It needs an entry for every value that counter can
        /// reach, or the index throws IndexOutOfRangeException.
        /// </summary>
        [Header("SHOP AMBIANCES")] [SerializeField]
        private float[] m_OrthoSize;
        
        /// <summary>
        /// BossAmbiance looks up the current boss here to get that boss's preset.
        /// </summary>
        [Header("BOSSES AMBIANCES")]
        [SerializeField]
        private SerializableDictionary<Boss, Ambiance> m_AmbiancePerBoss;
        
        [Header("STRAINS")]
        [SerializeField]
        private Color m_StrainColor = Color.red;

        /// <summary>
        /// x and y are the lowest and highest emission rates for m_PS_Strain. The strain curve
        /// picks a point between them.
        /// </summary>
        [SerializeField]
        private Vector2Int m_PS_RateOverTime = new Vector2Int(0, 70);
        
        [SerializeField]
        private ParticleSystem m_ParticleSystemAmbiance;

        [SerializeField]
        private Image m_PanningImage;

        [SerializeField]
        private Camera m_Camera;

        /// <summary>
        /// Blend factor used only by the Test context-menu method.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        private float m_Lerp;

        [SerializeField]
        private HeatDistortionEffect m_DistortionEffect;

        /// <summary>
        /// Evaluated on the ratio currentAmount / maxAmount. The result becomes the heat distortion
        /// strength, and scaled into 0..0.7 it becomes the vignette intensity.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_StrainScreenEffectCurve;
        

        /// <summary>
        /// Maps the evaluated strain amount to a 0..1 position between the two emission rates in
        /// m_PS_RateOverTime.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_ParticleStrainEffectCurve;

        [SerializeField]
        private ParticleSystem m_PS_Strain;
            



        /// <summary>
        /// Tween handles are kept so that each new change can Kill the previous tween before
        /// starting its own.
        /// </summary>
        private Tween m_CameraOrthoSizeTween;
        private Tween m_CameraColorTween;
        /// <summary>
        /// Filled in Start from the main camera's PostProcessVolume profile. Every strain method
        /// dereferences it.
        /// </summary>
        private Vignette m_Vignette;
        private PostProcessVolume m_Volume;
        private Tween m_StrainTween;
        private Tween m_HeatTween;
        private Tween m_ColorTween;

        private void Start()
        {
            // Removed again in OnDestroy so the singleton event does not keep calling a destroyed
            // component.
            GameManager.Instance.onStateChanged += Behave;
            MainMenuAmbiance();

            // MainMenuAmbiance runs before m_Vignette is fetched, which works because the ambiance
            // path never touches the vignette.
            m_Volume = Camera.main.GetComponent<PostProcessVolume>();
            // TryGetSettings leaves m_Vignette null when the profile has no Vignette override. The
            // strain methods would then throw.
            m_Volume.profile.TryGetSettings(out m_Vignette);
        }

        [ContextMenu("Test Ambiance")]
        public void Test()
        {
            ChangeAmbiance(m_DefaultAmbiance, m_EndDefaultAmbiance, m_Lerp);
        }

        private void OnDestroy()
        {
            // During teardown GameManager may already be destroyed, and Unity's bool conversion is
            // then false, so unsubscribing is skipped.
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= Behave;
        }

        /// <summary>
        /// Routes each state change to a music switch and an ambiance. States not listed, and
        /// listed states whose extra conditions fail, leave the current ambiance in place.
        /// </summary>
        private void Behave(State state)
        {
            if (state == State.MENU)
            {
                BGM_Manager.Instance.SwitchBGM("BGM_MainMenu");
                
                MainMenuAmbiance();
            }
            else if (state == State.PIECE_SELECTION)
            {
                PieceSelectionAmbiance();
            }
            else if (state == State.WIN)
            {
                BGM_Manager.Instance.SwitchBGM("BGM");

                DefaultAmbiance();
            }
            else if (state == State.LOSE)
            {
                BGM_Manager.Instance.SwitchBGM("BGM");

                LoseAmbiance();
            }
            else if (state == State.BOARD_PLACEMENT && GameManager.Instance.PreviousState != State.PAUSE &&
                     GameManager.Instance.PreviousState != State.RUN_INFO && !ChessDataManager.Instance.Pat)
            {
                // Board placement only re-applies an ambiance when the previous state is neither
                // PAUSE nor RUN_INFO and Pat is false. Returning from those states keeps whatever
                // is showing.
                if (ChessDataManager.Instance.IsBossLevel)
                {
                    // The boss path sets no music here, because BossAmbiance picks a boss-specific
                    // track after the delay.
                    StartCoroutine(CO_BossAmbiance(0.1f));

                    
                }
                else
                {
                    BGM_Manager.Instance.SwitchBGM("BGM");

                    StartCoroutine(CO_ChangeAmbianceAccordingToProgression(0.1f));
                }
            }
            else if (state == State.INGAME && GameManager.Instance.PreviousState == State.LOAD_RUN)
            {
                // INGAME only reacts when entered straight from LOAD_RUN, i.e. when a saved run
                // resumes.
                if (ChessDataManager.Instance.IsBossLevel)
                {
                    StartCoroutine(CO_BossAmbiance(0.1f));
                }
                else
                {
                    BGM_Manager.Instance.SwitchBGM("BGM");
                    StartCoroutine(CO_ChangeAmbianceAccordingToProgression(0.1f));
                }
            }
            else if (state == State.GACHAPON)
            {
                GachaponAmbiance();
            }
            else if (state == State.WHEEL_GAME)
            {
                ChessWheelAmbiance();
            }
            else if (state == State.PACHINKO)
            {
                PachinkoAmbiance();
            }
            else if (state == State.SHOP)
            {
                BGM_Manager.Instance.SwitchBGM("BGM_Shop");

                ShopAmbiance();
            }
            else if (state == State.SETTINGS && GameManager.Instance.PreviousState != State.PAUSE)
            {
                SettingsAmbiance();
            }
            else if (state == State.COLLECTION)
            {
                CollectionAmbiance();
            }
            else if (state == State.CREDITS)
            {
                CreditAmbiance();
            }
            else if (state == State.RESULT)
            {
                ResultAmbiance();
            }
        }

        /// <summary>
        /// Applies the progression-based ambiance after a delay, re-reading game state once the
        /// delay has passed.
        /// </summary>
        private IEnumerator CO_ChangeAmbianceAccordingToProgression(float delay)
        {
            yield return new WaitForSeconds(delay);

            // If the previous state is INGAME once the delay ends, the change is abandoned and the
            // current ambiance stays.
            if (GameManager.Instance.PreviousState == State.INGAME)
                yield break;

            // The boss check is repeated because it is read again after the delay.
            if (ChessDataManager.Instance.IsBossLevel)
                BossAmbiance();
            else
            {
                // For a resumed run, the camera is snapped to size 3 and DefaultAmbiance gets a 3
                // s duration, so the zoom to the blended size starts from a known value.
                // _ChangeAmbiance also skips camera effects for this same state pair.
                if (GameManager.Instance.PreviousState == State.LOAD_RUN &&
                    GameManager.Instance.CurrentState == State.INGAME)
                {
                    KillOrthoSizeTween();
                    m_Camera.orthographicSize = 3f;
                    DefaultAmbiance(3f);
                }
                else
                    DefaultAmbiance();
            }
        }

        /// <summary>
        /// Applies the white or black mask preset. It calls _ChangeAmbiance directly with
        /// cameraEffect false, so camera size is untouched and no effect prefab is spawned.
        /// </summary>
        public void ChangeAmbiance(MASK_COLOR maskColor)
        {
            switch (maskColor)
            {
                case MASK_COLOR.WHITE:
                    _ChangeAmbiance(m_MaskWhiteAmbiance, false);
                    break;
                case MASK_COLOR.BLACK:
                    _ChangeAmbiance(m_MaskBlackAmbiance, false);
                    break;
                default:
                    // Any MASK_COLOR other than WHITE or BLACK throws.
                    throw new ArgumentOutOfRangeException(nameof(maskColor), maskColor, null);
            }
        }

        [ContextMenu("Main Menu Ambiance")]
        private void MainMenuAmbiance()
        {
            BGM_Manager.Instance.SwitchBGM("BGM_MainMenu");

            // instant true makes the camera size snap rather than tween, so the menu is framed
            // from the first frame after Start.
            ChangeAmbiance(m_MainMenuAmbiance, true);
        }

        private void TweenColorFilter(Color colorToReach)
        {
            if (m_ColorTween != null)
                m_ColorTween.Kill();
        }

        private void CollectionAmbiance()
        {
            ChangeAmbiance(m_CollectionAmbiance);
        }

        private void PieceSelectionAmbiance()
        {
            BGM_Manager.Instance.SwitchBGM("BGM");

            ChangeAmbiance(m_SelectionWheelAmbiance);
        }

        private void CreditAmbiance()
        {
            ChangeAmbiance(m_CreditAmbiance);
        }

        private void ResultAmbiance()
        {
            ChangeAmbiance(m_ResultAmbiance);
        }

        /// <summary>
        /// Applies one preset's camera size, then passes the preset to _ChangeAmbiance with camera
        /// effects enabled.
        /// </summary>
        private void ChangeAmbiance(Ambiance ambiance, bool instant = false)
        {
            // Killing the running zoom first means a preset without its own size leaves the camera
            // wherever that zoom stopped.
            KillOrthoSizeTween();

            // In the shop, the preset's size is ignored and the target comes from m_OrthoSize. For
            // example, ColumnAdded 2 gives m_OrthoSize[2], tweened over 0.65 s.
            if (GameManager.Instance.CurrentState == State.SHOP)
            {
                float orthoReach = m_OrthoSize[BoardManager.Instance.ColumnAdded];

                if (instant)
                    m_Camera.orthographicSize = orthoReach;
                else
                    m_CameraOrthoSizeTween = m_Camera.DOOrthoSize(orthoReach, 0.65f);
            }
            else
            {
                // A size of zero or less means "keep the current size". Positive sizes are tweened
                // over 2 s unless instant.
                if (ambiance.OrthoSizeToReach > 0f)
                {
                    if (instant)
                        m_Camera.orthographicSize = ambiance.OrthoSizeToReach;
                    else
                        m_CameraOrthoSizeTween = m_Camera.DOOrthoSize(ambiance.OrthoSizeToReach, 2f);
                }
            }

            _ChangeAmbiance(ambiance, true);
        }

        private void KillOrthoSizeTween()
        {
            if (m_CameraOrthoSizeTween != null)
                m_CameraOrthoSizeTween.Kill();
        }

        /// <summary>
        /// Shared by all single-preset changes: tweens the background colour, restarts the
        /// panning-image crossfade, sets particle colours, then optionally spawns the preset's
        /// camera effect.
        /// </summary>
        private void _ChangeAmbiance(Ambiance ambiance, bool cameraEffect = true)
        {
            KillColorTween();
            // Camera.DOColor tweens the camera's background colour over 2 s.
            m_CameraColorTween = m_Camera.DOColor(ambiance.DefaultColor, 2f);

            // Stops every coroutine on this component, including a pending CO_BossAmbiance or
            // progression coroutine started by Behave. A preset applied during that 0.1 s window
            // therefore cancels the delayed one.
            StopAllCoroutines();
            StartCoroutine(CO_ChangeColorSmoothly(ambiance));
            var mainModule = m_ParticleSystemAmbiance.main;
            mainModule.startColor = new ParticleSystem.MinMaxGradient(ambiance.ParticleColor_1, ambiance.ParticleColor_2);

            // The mask path stops here, so mask changes never spawn effect prefabs.
            if (!cameraEffect)
                return;

            // Resuming a run from LOAD_RUN into INGAME never spawns a camera effect.
            if (GameManager.Instance.PreviousState == State.LOAD_RUN &&
                GameManager.Instance.CurrentState == State.INGAME)
            {
                return;
            }

            // Each call instantiates a new copy parented to this object. Nothing here destroys
            // earlier copies.
            if (ambiance.CameraEffect != null)
                Instantiate(ambiance.CameraEffect, transform);
        }

        private void KillColorTween()
        {
            if (m_CameraColorTween != null)
                m_CameraColorTween.Kill();
        }

        /// <summary>
        /// Blends two presets by lerp (0 gives ambiance_1, 1 gives ambiance_2). The default of -1
        /// stands for a 2 s zoom.
        /// </summary>
        private void ChangeAmbiance(Ambiance ambiance_1, Ambiance ambiance_2, float lerp, float orthoSizeDuration = -1f)
        {
            if (orthoSizeDuration == -1f)
                orthoSizeDuration = 2f;

            // For example, lerp 0.4 gives colours and size 40% of the way from ambiance_1 to
            // ambiance_2.
            Color defaultColor = Color.Lerp(ambiance_1.DefaultColor, ambiance_2.DefaultColor, lerp);
            float orthoReach = Mathf.Lerp(ambiance_1.OrthoSizeToReach, ambiance_2.OrthoSizeToReach, lerp);
            Color colorParticle_1 = Color.Lerp(ambiance_1.ParticleColor_1, ambiance_2.ParticleColor_1, lerp);
            Color colorParticle_2 = Color.Lerp(ambiance_1.ParticleColor_2, ambiance_2.ParticleColor_2, lerp);

            KillColorTween();
            KillOrthoSizeTween();
            m_CameraColorTween = m_Camera.DOColor(defaultColor, 2f);
            // Unlike the single-preset path, the size is tweened without a positive-size check,
            // and no camera effect prefab is spawned.
            m_CameraOrthoSizeTween = m_Camera.DOOrthoSize(orthoReach, orthoSizeDuration);

            StopAllCoroutines();
            StartCoroutine(CO_ChangeColorSmoothly(ambiance_1, ambiance_2, lerp));
            var mainModule = m_ParticleSystemAmbiance.main;
            mainModule.startColor = new ParticleSystem.MinMaxGradient(colorParticle_1, colorParticle_2);
        }

        /// <summary>
        /// Crossfades the panning image. The previous _SecondaryTex2 moves to _SecondaryTex1, the
        /// new sprite goes into _SecondaryTex2, and _BlendFactor ramps from 0 to 1.
        /// </summary>
        private IEnumerator CO_ChangeColorSmoothly(Ambiance ambiance)
        {
            // This 2 s material colour tween's handle is not kept, so this class never kills it.
            m_PanningImage.material.DOColor(ambiance.PaningColor, 2f);
            m_PanningImage.material.SetFloat("_NoiseStrength", ambiance.PaningNoise);
            m_PanningImage.material.SetTexture("_NoiseTex", ambiance.NoiseTexture);
            m_PanningImage.material.SetTexture("_SecondaryTex1", m_PanningImage.material.GetTexture("_SecondaryTex2"));
            m_PanningImage.material.SetTexture("_SecondaryTex2", ambiance.PaningSprite);
            m_PanningImage.material.SetFloat("_BlendFactor", 0f);
            m_PanningImage.material.SetFloat("_Alpha", ambiance.Alpha);

            float blend = 0f;

            // Blend advances by scaled frame time, so the ramp lasts about one second of game
            // time.
            while (blend < 1f)
            {
                blend += Time.deltaTime;

                // Clamping makes the last frame write exactly 1. If the coroutine is stopped
                // early, the next call shifts the textures and resets the blend to 0.
                if (blend > 1f)
                    blend = 1f;

                m_PanningImage.material.SetFloat("_BlendFactor", blend);
                yield return null;
            }
        }

        /// <summary>
        /// Same crossfade as the single-preset version, but colour, noise strength and alpha are
        /// blended by lerp. Both textures come from ambiance_1 only.
        /// </summary>
        private IEnumerator CO_ChangeColorSmoothly(Ambiance ambiance_1, Ambiance ambiance_2, float lerp)
        {
            Color paningColor = Color.Lerp(ambiance_1.PaningColor, ambiance_2.PaningColor, lerp);
            float paningNoise = Mathf.Lerp(ambiance_1.PaningNoise, ambiance_2.PaningNoise, lerp);
            float alpha = Mathf.Lerp(ambiance_1.Alpha, ambiance_2.Alpha, lerp);

            m_PanningImage.material.DOColor(paningColor, 2f);
            m_PanningImage.material.SetFloat("_NoiseStrength", paningNoise);
            m_PanningImage.material.SetTexture("_NoiseTex", ambiance_1.NoiseTexture);
            m_PanningImage.material.SetTexture("_SecondaryTex1", m_PanningImage.material.GetTexture("_SecondaryTex2"));
            m_PanningImage.material.SetTexture("_SecondaryTex2", ambiance_1.PaningSprite);
            m_PanningImage.material.SetFloat("_BlendFactor", 0f);
            m_PanningImage.material.SetFloat("_Alpha", alpha);

            float blend = 0f;

            while (blend < 1f)
            {
                blend += Time.deltaTime;

                if (blend > 1f)
                    blend = 1f;

                m_PanningImage.material.SetFloat("_BlendFactor", blend);
                yield return null;
            }
        }

        /// <summary>
        /// Waits the given delay, then applies the current boss's music and preset.
        /// </summary>
        private IEnumerator CO_BossAmbiance(float delay)
        {
            Debug.Log("ALOHA BOSS AMBIANCE");
            yield return new WaitForSeconds(delay);
            BossAmbiance();
        }

        [ContextMenu("BOSS AMBIANCE")]
        private void BossAmbiance()
        {
            var currentBoss = BossManager.Instance.GetCurrentBoss();

           Ambiance ambiance = m_AmbiancePerBoss[currentBoss];
           switch (BossManager.Instance.GetCurrentBoss())
           {
               case Boss.COMPUTER:
                   BGM_Manager.Instance.SwitchBGM("BGM_Computer");
                   break;
               case Boss.GEISHA:
                   BGM_Manager.Instance.SwitchBGM("BGM_Geisha");
                   break;
               case Boss.MASK:
                   BGM_Manager.Instance.SwitchBGM("BGM_Mask");
                   break;
               case Boss.PORTAL:
                   BGM_Manager.Instance.SwitchBGM("BGM_Portal");
                   break;
               case Boss.CLOCK:
                   BGM_Manager.Instance.SwitchBGM("BGM_Clock");
                   break;
               case Boss.DEER:
                   BGM_Manager.Instance.SwitchBGM("BGM_Deer");
                   break;
               case Boss.FISH:
                   BGM_Manager.Instance.SwitchBGM("BGM_Fish");
                   break;
               case Boss.FINAL:
                   BGM_Manager.Instance.SwitchBGM("BGM_Final");
                   break;
               // An unlisted boss value first falls back to the "BGM" track, then throws, so no
               // ambiance is applied.
               default:
                   BGM_Manager.Instance.SwitchBGM("BGM");
                   throw new ArgumentOutOfRangeException();
           }
           ChangeAmbiance(ambiance);
        }

        [ContextMenu("DEFAULT AMBIANCE")]
        private void DefaultAmbiance(float orthoSizeDuration = -1f)
        {
            switch (BossManager.Instance.GetCurrentBoss())
            {
                    case Boss.COMPUTER:
                        m_DefaultAmbiance = m_DefaultAmbiance_4;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_4;
                        break;
                    case Boss.GEISHA:
                        m_DefaultAmbiance = m_DefaultAmbiance_5;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_5;
                        break;
                    case Boss.MASK:
                        m_DefaultAmbiance = m_DefaultAmbiance_3;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_3;
                        break;
                    case Boss.PORTAL:
                        m_DefaultAmbiance = m_DefaultAmbiance_2;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_2;
                        break;
                    case Boss.CLOCK:
                        m_DefaultAmbiance = m_DefaultAmbiance_1;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_1;
                        break;
                    case Boss.DEER:
                        m_DefaultAmbiance = m_DefaultAmbiance_6;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_6;
                        break;
                    case Boss.FISH:
                        m_DefaultAmbiance = m_DefaultAmbiance_7;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_7;
                        break;
                    case Boss.FINAL:
                        m_DefaultAmbiance = m_DefaultAmbiance_8;
                        m_EndDefaultAmbiance = m_EndDefaultAmbiance_8;
                        break;
                    default:
                        // Boss values outside the eight listed throw before any change is made.
                        throw new ArgumentOutOfRangeException();
            }
            
            // The factor is CurrentWave % 5 / 5f. Wave 7 gives 2 / 5 = 0.4, and wave 10 gives 0.
            // Values are therefore 0, 0.2, 0.4, 0.6 or 0.8, so this method never reaches the end
            // preset fully.
            ChangeAmbiance(m_DefaultAmbiance, m_EndDefaultAmbiance,
                ChessDataManager.Instance.CurrentWave % 5 / 5f, orthoSizeDuration);
        }

        [ContextMenu("BOSS : GEISHA AMBIANCE")]
        private void GeishaAmbiance()
        {
            m_DefaultAmbiance = m_DefaultAmbiance_5;
            m_EndDefaultAmbiance = m_EndDefaultAmbiance_5;
            ChangeAmbiance(m_DefaultAmbiance, m_EndDefaultAmbiance, 1f);
        }

        [ContextMenu("BOSS : COMPUTER AMBIANCE")]
        private void ComputerAmbiance()
        {
            m_DefaultAmbiance = m_DefaultAmbiance_4;
            m_EndDefaultAmbiance = m_EndDefaultAmbiance_4;
            ChangeAmbiance(m_DefaultAmbiance, m_EndDefaultAmbiance, 1f);
        }

        [ContextMenu("BOSS : CLOCK AMBIANCE")]
        private void ClockAmbiance()
        {
            m_DefaultAmbiance = m_DefaultAmbiance_1;
            m_EndDefaultAmbiance = m_EndDefaultAmbiance_1;
            ChangeAmbiance(m_DefaultAmbiance, m_EndDefaultAmbiance, 1f);
        }

        [ContextMenu("GACHAPON AMBIANCE")]
        private void GachaponAmbiance()
        {
            ChangeAmbiance(m_GachaponAmbiance);
        }

        [ContextMenu("CHESS WHEEL AMBIANCE")]
        private void ChessWheelAmbiance()
        {
            ChangeAmbiance(m_ChessWheelAmbiance);
        }

        [ContextMenu("SHOP AMBIANCE")]
        private void ShopAmbiance()
        {
            ChangeAmbiance(m_ShopAmbiance);
        }

        [ContextMenu("PACHINKO AMBIANCE")]
        private void PachinkoAmbiance()
        {
            ChangeAmbiance(m_PachinkoAmbiance);
        }

        [ContextMenu("LOSE AMBIANCE")]
        private void LoseAmbiance()
        {
            ChangeAmbiance(m_LoseAmbiance);
        }

        [ContextMenu("SETTINGS AMBIANCE")]
        private void SettingsAmbiance()
        {
            ChangeAmbiance(m_SettingsAmbiance);
        }

        /// <summary>
        /// Applies the Geisha preset at once, with no tweens and no crossfade ramp. Camera size and
        /// camera effects are left unchanged.
        /// </summary>
        public void SwitchToGeishaAmbianceImmediately()
        {
            m_Camera.backgroundColor = m_GeishaAmbiance.DefaultColor;
            // Stops any running crossfade so it cannot keep overwriting _BlendFactor after the
            // values below are set.
            StopAllCoroutines();
            var mainModule = m_ParticleSystemAmbiance.main;
            mainModule.startColor = new ParticleSystem.MinMaxGradient(m_GeishaAmbiance.ParticleColor_1,
                m_GeishaAmbiance.ParticleColor_2);
            m_PanningImage.material.color = m_GeishaAmbiance.PaningColor;
            m_PanningImage.material.SetFloat("_NoiseStrength", m_GeishaAmbiance.PaningNoise);
            m_PanningImage.material.SetTexture("_NoiseTex", m_GeishaAmbiance.NoiseTexture);
            // Textures are shifted as in the crossfade, but _BlendFactor stays at 0 and no ramp is
            // started.
            m_PanningImage.material.SetTexture("_SecondaryTex1", m_PanningImage.material.GetTexture("_SecondaryTex2"));
            m_PanningImage.material.SetTexture("_SecondaryTex2", m_GeishaAmbiance.PaningSprite);
            m_PanningImage.material.SetFloat("_BlendFactor", 0f);
            m_PanningImage.material.SetFloat("_Alpha", m_GeishaAmbiance.Alpha);
        }


        /// <summary>
        /// Fades the vignette intensity and heat distortion strength to 0 over 3 s. Strain emission
        /// is dropped to the rate the particle curve gives at 0, and the particle system itself is
        /// not stopped.
        /// </summary>
        public void RemoveStrainEffect()
        {
            // Killing both running tweens first stops an earlier strain update from pulling the
            // values back up during the fade.
            if (m_StrainTween != null)
                m_StrainTween.Kill();

            if (m_HeatTween != null)
                m_HeatTween.Kill();

            m_StrainTween = DOTween.To(() => m_Vignette.intensity.value, x => m_Vignette.intensity.value = x, 0f, 3);
            m_HeatTween = DOTween.To(() => m_DistortionEffect.strength, x => m_DistortionEffect.strength = x, 0f, 3);

            var emissionModule = m_PS_Strain.emission;
            emissionModule.rateOverTime = Mathf.Lerp(m_PS_RateOverTime.x, m_PS_RateOverTime.y,
                m_ParticleStrainEffectCurve.Evaluate(0f));
        }

        /// <summary>
        /// Sets the strain colour, then pushes the vignette, distortion and particle rate toward a
        /// level set by the currentAmount / maxAmount ratio.
        /// </summary>
        public void UpdateStrainEffect(int currentAmount, int maxAmount)
        {
            // The vignette colour is set even when the chromatic aberration setting is off,
            // because that check returns only afterwards.
            SetVignetteColor(m_StrainColor);

            if (!DataManager.Instance.SettingData.ChromaticAberration)
                return;

            // For example, 3 of 4 evaluates the curve at 0.75. If the curve gives 0.5, the
            // vignette target is 0.35 and the heat strength is 0.5. A maxAmount of zero makes the
            // ratio infinite, or NaN when currentAmount is also zero.
            float amount = m_StrainScreenEffectCurve.Evaluate((float) currentAmount / maxAmount);
            float chromaBurn = Mathf.Lerp(0f, 0.7f, amount);

            if (m_StrainTween != null)
                m_StrainTween.Kill();

            if (m_HeatTween != null)
                m_HeatTween.Kill();

            // Short 0.2 s tweens let rapid updates follow each other closely. Each call kills the
            // previous pair first.
            m_StrainTween = DOTween.To(() => m_Vignette.intensity.value, x => m_Vignette.intensity.value = x, chromaBurn, 0.2f);
            m_HeatTween = DOTween.To(() => m_DistortionEffect.strength, x => m_DistortionEffect.strength = x, amount, 0.2f);

            var emissionModule = m_PS_Strain.emission;
            emissionModule.rateOverTime = Mathf.Lerp(m_PS_RateOverTime.x, m_PS_RateOverTime.y,
                m_ParticleStrainEffectCurve.Evaluate(amount));

            // Strain particles start on the first update that passes the setting check. Later
            // updates only change the emission rate.
            if (!m_PS_Strain.isPlaying)
                m_PS_Strain.Play();
        }

        /// <summary>
        /// Writes straight into the vignette override fetched in Start. It throws if that lookup
        /// found none.
        /// </summary>
        private void SetVignetteColor(Color color)
        {
            m_Vignette.color.value = color;
        }
    }
}
