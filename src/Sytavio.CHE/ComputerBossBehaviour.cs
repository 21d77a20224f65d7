/*
 * Runs a computer-styled boss through its appear, idle, think, happy, sad and die states, each
 * driven by per-state overrides of the base boss behaviour and timed with Invoke calls, coroutines
 * and DOTween tweens. Appear plays a timeline of about 18.6 s (arms rise, head lights, glitches
 * start, a typed power message, then the power itself) before handing over to idle, unless a
 * loaded run resumes in game, where everything is shown at once. Idle rotates the head toward a
 * target that a coroutine keeps re-rolling, and counts up to a random delay that triggers
 * thinking. Think types a random sentence and returns to idle. Happy and sad play a short head
 * animation and slide a text, then call Idle directly. Reset clears the shared state flags,
 * restores positions and draws a new thinking delay, so each state sets its own flag only after
 * calling it.
 */
using System.Collections;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins.Core;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;


namespace Sytavio.CHE
{
    /// <summary>
    /// Boss with a screen-like face, robotic arms and random glitch effects layered on top of the
    /// base state machine.
    /// </summary>
    public class ComputerBossBehaviour : BaseBossBehaviour
    {
        #region FIELDS
        [Header("COMPUTER BOSS")]
        [SerializeField] private Color m_DefaultLightColor = Color.red;
        [SerializeField] private Color m_DefaultHaloLightColor = Color.red;
        /// <summary>
        /// Range in seconds from which Reset draws the idle time before thinking; with the defaults
        /// that is 4 to 15 s.
        /// </summary>
        [SerializeField] private Vector2 m_WaitingTimeBeforeThink = new Vector2(4.0f, 15.0f);
        [SerializeField] private ComputerArmReferences[] m_ArmReferences;
        [SerializeField] private SpriteRenderer[] m_FaceVisual;
        [SerializeField] private SpriteRenderer m_FaceHalo;
        [SerializeField] private SpriteRenderer m_BackgroundHalo;
        [SerializeField] private SpriteRenderer[] m_Body;
        [SerializeField] private Transform m_Head;
        [SerializeField] private Transform m_TextLoading;
        [SerializeField] private Transform m_TextLoadingStart;
        [SerializeField] private Transform m_TextLoadingEnd;
        /// <summary>
        /// Pool from which ChooseSentence picks one at random; a "&lt;br&gt;" inside a sentence is
        /// typed as a line break.
        /// </summary>
        [SerializeField] private string[] m_ThinkingStrategySentences;
        /// <summary>
        /// Sentence picked for the current think, read by CO_ComputeStrategy.
        /// </summary>
        [SerializeField] private string m_CurrentThinkingStrategySentence;
        [SerializeField] private TMP_Text m_TXT_Strategy;
        /// <summary>
        /// Seconds spent in idle since the last Reset; Idle switches to thinking once it reaches
        /// the delay below.
        /// </summary>
        [SerializeField] private float m_WaitingTimeBeforeThinkCounter;
        [SerializeField] private float m_WaitingTimeBeforeThinkDelay;
        [SerializeField] private ComputerPowerGlitch m_ComputerPowerGlitch;
        [SerializeField] private GameObject m_PowerExecutionContainer;
        [SerializeField] private TMP_Text m_PowerExecutionText;
        [SerializeField] private Image m_PowerExecutionFillImage;
        [Header("ANIMATIONS")]
        [SerializeField] private Transform m_TextStartingPosition;
        [Header("GLITCH")]
        [SerializeField] private SpriteRenderer m_BrokenPixel;
        /// <summary>
        /// Seconds each broken-pixel flash stays visible; each flash follows a random wait within
        /// the range below.
        /// </summary>
        [SerializeField] private float m_BrokenPixelActivationTime = 0.1f;
        [SerializeField] private Vector2 m_DelayBetweenBrokenPixel = new Vector2(0.2f, 0.8f);
        [SerializeField] private SpriteRenderer m_Glitch;
        /// <summary>
        /// Seconds each full glitch overlay stays visible; each one follows a random wait of 2 to 4
        /// s by default.
        /// </summary>
        [SerializeField] private float m_GlitchActivationTime = 0.4f;
        [SerializeField] private Vector2 m_DelayBetweenGlitches = new Vector2(2.0f, 4.0f);
        [Header("IDLE")]
        [SerializeField] private ParticleSystem[] m_PS_Sparkles;
        /// <summary>
        /// Head local position captured in Start; the happy hops and Reset return the head here.
        /// </summary>
        private Vector3 m_HeadDefaultPlace;
        /// <summary>
        /// Rotation chosen by CO_GlitchHead; Idle turns the head toward it a little each frame.
        /// </summary>
        private Quaternion m_TargetRotation;
        /// <summary>
        /// Maximum degrees per second the head turns in Idle; at 10, turning 9 degrees takes 0.9 s.
        /// </summary>
        [SerializeField] private float m_RotationSpeed = 10;
        /// <summary>
        /// Pause after a small head twitch; a large twitch instead waits a random 1 s to the max
        /// below.
        /// </summary>
        [SerializeField] private float m_MinWaitTime = 0.2f;
        [SerializeField] private float m_MaxWaitTime = 1.5f;
        [Header("SAD")]
        [SerializeField] private Transform m_SadText;
        [SerializeField] private Transform m_TextSadEndPosition;
        [Header("HAPPY")]
        [SerializeField] private Transform m_HappyText;
        [SerializeField] private Transform m_TextHappyEndPosition;
        [Header("DIE")]
        [SerializeField] private TMP_Text m_TextDie;
        /// <summary>
        /// Handles kept so StopGlitch, Happy, Sad, Die and Reset can stop the loops they started;
        /// the head handle is set back to null so Idle can start it again.
        /// </summary>
        private Coroutine m_GlitchCoroutine;
        private Coroutine m_BrokenPixelCoroutine;
        private Coroutine m_GlitchHeadCoroutine;
        private Coroutine m_ComputeStrategyCoroutine;
        #endregion

        #region METHODS - MONOBEHAVIOUR
        protected override void Start()
        {
            // Records in the saved data that the player has met this boss.
            Sytavio.Core.DataManager.Instance.Data.Boss_Computer_Seen = true;

            // Gives the think counter a start value before base.Start runs.
            m_WaitingTimeBeforeThinkCounter = -1f;
            base.Start();
            DisableReset();


            // Read after base.Start so the stored head position is the one in place once the base
            // setup has run.
            m_HeadDefaultPlace = m_Head.transform.localPosition;
        }

        protected override void OnDestroy()
        {
            // Vignette reset comes before base.OnDestroy.
            ResetVignetteValue(false);
            base.OnDestroy();
        }
        #endregion

        #region METHODS - APPEAR

        [ContextMenu("APPEAR")]
        protected override void Appear()
        {
            #region IF BOSS ALREADY SEEN AND WE GO LOAD RUN
            // A run being loaded straight into the game skips the long intro and shows the boss in
            // its final look at once.
            if (GameManager.Instance.PreviousState == State.LOAD_RUN & GameManager.Instance.CurrentState == State.INGAME)
            {
                AppearInstant();
                return;
            }
            #endregion

            AudioManager.Play(AudioEvents.BossComputer_Appear);
            m_State = BossState.APPEAR;

            // Loading text starts at its start marker, then slides to the end marker over 5 s
            // after a 2 s delay, so it moves from 2 s to 7 s.
            m_TextLoading.transform.localPosition = m_TextLoadingStart.transform.localPosition;
            m_TextLoading.DOLocalMove(m_TextLoadingEnd.transform.localPosition, 5.0f).SetEase(Ease.Linear).SetDelay(2.0f);

            #region FADER OFF 
            {
                // Zero-duration fades hide the face, body and claws so the later tweens can bring
                // them in.
                foreach (SpriteRenderer visual in m_FaceVisual)
                {
                    visual.DOFade(0.0f, 0.0f);
                }

                foreach (SpriteRenderer body in m_Body)
                {
                    body.DOFade(0.0f, 0.0f);
                }

                foreach (ComputerArmReferences armReference in m_ArmReferences)
                {
                    foreach (SpriteRenderer visual in armReference.ClawVisuals)
                    {
                        visual.DOFade(0.0f, 0.0f);
                    }

                    armReference.HandVisual.DOFade(0.0f, 0.0f);

                    // The arm line's end colour gets zero alpha here; CO_HandAppear sets it back
                    // to one.
                    Color armColor = armReference.Arm.endColor;
                    armColor.a = 0.0f;
                    armReference.Arm.endColor = armColor;

                    // Hands and their follow targets drop 6 units, then both glide to PlaceToReach
                    // over the same random 6 to 8 s so they arrive together.
                    armReference.Hand.localPosition -= Vector3.up * 6.0f;
                    armReference.PlaceToFollow.localPosition -= Vector3.up * 6.0f;
                    // Arm lights turn red over 1.6 s starting at 8 s; CO_HandAppear changes them
                    // to the default colours at 10 s.
                    armReference.HaloLight.DOColor(Color.red, 1.6f).SetDelay(8.0f);
                    armReference.Light.DOColor(Color.red, 1.6f).SetDelay(8.0f);

                    Transform place = armReference.PlaceToReach;

                    float randomTime = Random.Range(6.0f, 8.0f);
                    armReference.Hand.DOLocalMove(place.localPosition, randomTime);
                    armReference.PlaceToFollow.DOLocalMove(place.localPosition, randomTime);
                    StartCoroutine(CO_HandAppear(armReference, 10.0f));
                }
            }
            #endregion
            
            #region HEAD APPEAR
            {
                // Intro timeline from here: name at 11.5 s, head lit from 8 s, glitches from 12 s,
                // typed power text from 12 s and the power itself at 14.6 s.
                ShowName(11.5f);
                SetVignetteColor(m_DefaultLightColor);
                Invoke("ShowHead", 8.0f);
            }
            #endregion

            #region GLITCH
            {
                Invoke("StartGlitch", 12.0f);
            }
            #endregion
            #region POWER GLITCH
            {
                StartCoroutine(CO_ShowTextPower(12.0f));
                // The power message finishes typing at about 13.8 s, before the power fires.
                Invoke("UsePower", 14.6f);
            }
            #endregion
        }

        private void AppearInstant()
        {
            // Sets the same state as the full intro but skips every delay and tween duration.
            m_State = BossState.APPEAR;

            #region FADER OFF 
            {
                foreach (SpriteRenderer visual in m_FaceVisual)
                {
                    // Face, halos, body and claws go straight to the look ShowHead and
                    // CO_HandAppear reach at the end of the intro.
                    visual.DOColor(m_DefaultLightColor, 0.0f);
                }

                m_FaceHalo.DOFade(0.5f, 0.0f);
                m_BackgroundHalo.DOFade(0.5f, 0.0f);

                foreach (SpriteRenderer body in m_Body)
                {
                    body.DOFade(1.0f, 0.0f);
                }

                foreach (ComputerArmReferences armReference in m_ArmReferences)
                {
                    foreach (SpriteRenderer visual in armReference.ClawVisuals)
                    {
                        visual.DOFade(1.0f, 0.0f);
                    }

                    armReference.HandVisual.DOFade(1.0f, 0.0f);
                }
            }
            #endregion

            SetVignetteColor(m_DefaultLightColor);
            StartGlitch();

            // Camera placement and the switch to idle here replace what the intro timeline reaches
            // later.
            PlaceCameraToDefaultPositionForBoss();


            ChangeStateToIdle();
            Invoke("EnableReset", 0.0f);
        }

        /// <summary>
        /// Waits the given delay, hides the face, opens the power panel and types the message one
        /// character every 0.05 s.
        /// </summary>
        private IEnumerator CO_ShowTextPower(float delay)
        {
            yield return new WaitForSeconds(delay);

            AudioManager.Play(AudioEvents.ComputerBoss_StartWriting, customVolume: 0.0f);
            #region SHOW TEXT BOOT
            {
                HideFace();
                m_PowerExecutionContainer.SetActive(true);

                yield return new WaitForSeconds(0.05f);

                // This message has 35 characters, so typing takes 1.75 s after the first 0.05 s
                // pause; with the 12 s delay it ends at about 13.8 s.
                string sentence = "Executing >\nGlitchStyle_variant.exe";
                string formattedSentence = sentence.Replace("<br>", "\n");
                m_PowerExecutionText.text = "";

                for (int i = 0; i < formattedSentence.Length; i++)
                {
                    AudioManager.Play(AudioEvents.ComputerBoss_Wright, customVolume: 0.0f);
                    m_PowerExecutionText.text += formattedSentence[i];
                    yield return new WaitForSeconds(0.05f);
                }
            }
            #endregion
        }

        /// <summary>
        /// Shakes the camera, runs the glitch power and its post effect for 3.4 s, then closes the
        /// panel; idle and reset follow 0.6 s later, at 4.0 s.
        /// </summary>
        private void UsePower()
        {
            float time = 3.4f;

            Shaker.Instance.Shake(time, 0.1f, AnimationCurve.Linear(1, 1, 1, 1));
            m_ComputerPowerGlitch.UsePower();
            Roar_PostProcess();
            Invoke("StopRoar_PostProcess", time);
            Invoke("DisablePowerContainer", time);
            // The fill bar reaches full after 3 s, 0.4 s before the panel closes.
            m_PowerExecutionFillImage.DOFillAmount(1.0f, 3.0f);
            Invoke("ChangeStateToIdle", time + 0.6f);
            Invoke("EnableReset", time + 0.6f);
        }

        /// <summary>
        /// Closing the power panel brings back the face that CO_ShowTextPower hid.
        /// </summary>
        private void DisablePowerContainer()
        {
            m_PowerExecutionContainer.SetActive(false);
            ShowFace();
        }

        /// <summary>
        /// Both glitch loops run until StopGlitch; the handles allow stopping them later.
        /// </summary>
        private void StartGlitch()
        {
            m_GlitchCoroutine = StartCoroutine(CO_GlitchEffect());
            m_BrokenPixelCoroutine = StartCoroutine(CO_BrokenPixelEffect());
        }

        private void StopGlitch()
        {
            if (m_GlitchCoroutine != null)
                StopCoroutine(m_GlitchCoroutine);

            if (m_BrokenPixelCoroutine != null)
                StopCoroutine(m_BrokenPixelCoroutine);

            // A loop stopped during a flash would leave its sprite shown, so both sprites are
            // hidden here.
            m_BrokenPixel.enabled = false;
            m_Glitch.enabled = false;
        }

        private void ShowHead()
        {
            // Face turns red over 1.6 s, then switches to the default colour in 0.2 s after a 2 s
            // delay; halos and body fade in after the same 2 s.
            foreach(SpriteRenderer visual in m_FaceVisual)
            {
                visual.DOColor(Color.red, 1.6f);
                visual.DOColor(m_DefaultLightColor, 0.2f).SetDelay(2.0f);
            }

            m_FaceHalo.DOFade(0.5f, 0.2f).SetDelay(2.0f);
            m_BackgroundHalo.DOFade(0.5f, 1.0f).SetDelay(2.0f);

            foreach (SpriteRenderer body in m_Body)
            {
                body.DOFade(1.0f, 1.0f).SetDelay(2.0f);
            }
        }

        /// <summary>
        /// Endless loop: waits a random 2 to 4 s by default, shows the glitch overlay with a sound
        /// for m_GlitchActivationTime, then hides it.
        /// </summary>
        private IEnumerator CO_GlitchEffect()
        {
            while(true)
            {
                yield return new WaitForSeconds(Random.Range(m_DelayBetweenGlitches.x, m_DelayBetweenGlitches.y
                    ));

                m_Glitch.enabled = true;
                AudioManager.Play(AudioEvents.NoiseGlitchEffect, customVolume: 0.0f);
                yield return new WaitForSeconds(m_GlitchActivationTime);
                m_Glitch.enabled = false;
            }
        }

        /// <summary>
        /// Plays bursts of 3 to 7 flashes, since the integer upper bound is exclusive, each after a
        /// 0.2 to 0.8 s wait, then pauses 3 to 6 s before the next burst.
        /// </summary>
        private IEnumerator CO_BrokenPixelEffect()
        {
            while (true)
            {
                int loop = Random.Range(3, 8);

                for (int i = 0; i < loop; i++)
                {
                    yield return new WaitForSeconds(Random.Range(
                        m_DelayBetweenBrokenPixel.x,
                        m_DelayBetweenBrokenPixel.y));
                    m_BrokenPixel.enabled = true;

                    AudioManager.Play(AudioEvents.BlackSquareNoise, customVolume: 0.0f);

                    yield return new WaitForSeconds(m_BrokenPixelActivationTime);
                    m_BrokenPixel.enabled = false;
                }

                yield return new WaitForSeconds(Random.Range(3.0f, 6.0f));

            }
        }

        /// <summary>
        /// After the wait, triggers the arm's appear animation and makes the arm line, claws and
        /// hand fully visible at once.
        /// </summary>
        private IEnumerator CO_HandAppear(ComputerArmReferences armReference, float duration)
        {
            yield return new WaitForSeconds(duration);
            armReference.Animator.SetTrigger("appear");

            {
                Color armColor = armReference.Arm.endColor;
                armColor.a = 1.0f;
                armReference.Arm.endColor = armColor;
            }

            {
                foreach (SpriteRenderer visual in armReference.ClawVisuals)
                {
                    visual.DOFade(1.0f, 0.0f);
                }

                armReference.HandVisual.DOFade(1.0f, 0.0f);
            }

            {
                // Lights leave the red set during the intro for the default colours.
                armReference.HaloLight.DOColor(m_DefaultHaloLightColor, 0.2f);
                armReference.Light.DOColor(m_DefaultLightColor, 0.2f);
            }

            ShowVignette(true);
        }
        #endregion

        #region METHODS - IDLE STATE

        /// <summary>
        /// Called for each idle update; the head turns toward m_TargetRotation before anything
        /// else, so it keeps moving whatever branch runs below.
        /// </summary>
        protected override void Idle()
        {
            m_Head.localRotation = Quaternion.RotateTowards(m_Head.localRotation, m_TargetRotation, m_RotationSpeed * Time.deltaTime);

            m_WaitingTimeBeforeThinkCounter += Time.deltaTime;

            // Once the counter reaches the delay Reset drew, the boss switches to thinking and
            // skips the rest of this call.
            if (m_WaitingTimeBeforeThinkCounter >= m_WaitingTimeBeforeThinkDelay)
            {
                ChangeStateToThink();
                return;
            }

            // The setup below runs only on the first idle call after Reset cleared m_Idle.
            if (m_Idle)
            {
                return;
            }

            // Happy and Sad stop the head loop and set its handle to null, so it starts again here
            // on the next idle entry.
            if (m_GlitchHeadCoroutine == null)
                m_GlitchHeadCoroutine = StartCoroutine(CO_GlitchHead());

            #region SWITCH VISUAL IDLE
            {
                if (m_ComputeStrategyCoroutine != null)
                    StopCoroutine(m_ComputeStrategyCoroutine);
                m_TXT_Strategy.text = "";
                ChangeStateToIdle();
                // Reset clears m_Idle and restarts the think counter, which is why m_Idle is set
                // to true only after it.
                Reset();
                ShowFace();
            }
            #endregion


            m_Idle = true;
        }

        /// <summary>
        /// Endless loop picking a head tilt from -10 to 9 degrees; tilts under 5 degrees either way
        /// are quiet and held for m_MinWaitTime.
        /// </summary>
        private IEnumerator CO_GlitchHead()
        {
            while (true)
            {
                int randomInt = Random.Range(-10, 10);

                if(Mathf.Abs(randomInt) < 5.0f)
                {
                    m_TargetRotation = Quaternion.Euler(0.0f, 0.0f, randomInt);
                    yield return new WaitForSeconds(m_MinWaitTime);
                }
                else
                {
                    // Bigger tilts of 5 degrees or more play rotation and spark sounds, fire one
                    // random sparkle system and hold for 1 s to m_MaxWaitTime.
                    AudioManager.Play(AudioEvents.ComputerRotation, customVolume: 0.0f);
                    m_TargetRotation = Quaternion.Euler(0.0f, 0.0f, randomInt);
                    AudioManager.Play(AudioEvents.Computer_Sparks, customVolume: 0.0f);
                    m_PS_Sparkles[Random.Range(0, m_PS_Sparkles.Length)].Play();

                    yield return new WaitForSeconds(Random.Range(1.0f, m_MaxWaitTime));
                }

            }
        }
        #endregion PART IDLE 

        #region METHODS - HAPPY STATE
        /// <summary>
        /// Runs once per happy reaction; m_IsHappy blocks repeats until Reset clears it.
        /// </summary>
        protected override void Happy()
        {
            if (m_IsHappy)
            {
                return;
            }

            AudioManager.Play(AudioEvents.ComputerBoss_Capture, pitch: Random.Range(0.9f, 1.2f), customVolume: 0.0f);

            if (m_GlitchHeadCoroutine != null)
            {
                StopCoroutine(m_GlitchHeadCoroutine);
                m_GlitchHeadCoroutine = null;
            }
            if (m_ComputeStrategyCoroutine != null)
            {
                StopCoroutine(m_ComputeStrategyCoroutine);
                m_ComputeStrategyCoroutine = null;
            }
            m_TXT_Strategy.text = "";

            #region SWITCH VISUAL HAPPY
            {
                Reset();
                HideFace();
                // Two hops 0.2 units along the head's up direction, each 0.3 s up and 0.3 s down,
                // 1.2 s in all.
                m_Head.transform.DOLocalMove(m_HeadDefaultPlace + 0.2f * m_Head.transform.up, 0.3f).SetEase(Ease.OutBack);
                m_Head.transform.DOLocalMove(m_HeadDefaultPlace, 0.3f).SetDelay(0.3f);

                m_Head.transform.DOLocalMove(m_HeadDefaultPlace + 0.2f * m_Head.transform.up, 0.3f).SetEase(Ease.OutBack).SetDelay(0.6f);
                m_Head.transform.DOLocalMove(m_HeadDefaultPlace, 0.3f).SetDelay(0.9f);
                m_IsHappy = true;

                // The happy text slides for 2 s and then calls Idle, which sees m_Idle cleared by
                // Reset and sets up idle again.
                m_HappyText.DOLocalMove(m_TextHappyEndPosition.localPosition, 2.0f).SetEase(Ease.Linear).OnComplete(Idle);
            }
            #endregion
        }
        #endregion

        #region METHODS - THINK STATE
        /// <summary>
        /// Runs once per think; Reset clears m_IsThinking when idle takes over again.
        /// </summary>
        protected override void Think()
        {
            if(m_IsThinking)
            {
                return;
            }

            #region SWITCH VISUAL THINK
            {
                HideFace();
                // Reset draws a fresh idle delay and stops any earlier typing before the new
                // sentence starts.
                Reset();
                ChooseSentence();
                m_ComputeStrategyCoroutine = StartCoroutine(CO_ComputeStrategy());
            }
            #endregion

            m_IsThinking = true;
        }
        /// <summary>
        /// Types the sentence one character every 0.05 s, with a key sound for each non-space
        /// character, waits 1 s, then goes back to idle.
        /// </summary>
        private IEnumerator CO_ComputeStrategy()
        {
            string formattedSentence = m_CurrentThinkingStrategySentence.Replace("<br>", "\n");
            AudioManager.Play(AudioEvents.ComputerBoss_StartWriting, customVolume: 0.0f);
            yield return new WaitForSeconds(0.05f);

            m_TXT_Strategy.text = "";

            // A 20-character sentence ends typing after 0.05 + 20 × 0.05 = 1.05 s, and idle
            // follows at 2.05 s.
            for (int i = 0; i < formattedSentence.Length; i++)
            {
                if (!char.IsWhiteSpace(formattedSentence[i]))
                {
                    AudioManager.Play(AudioEvents.ComputerBoss_Wright, customVolume: 0.0f);
                }

                m_TXT_Strategy.text += formattedSentence[i];
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(1.0f);
            AudioManager.Play(AudioEvents.ComputerBoss_StopWriting, customVolume: 0.0f);
            ChangeStateToIdle();
        }

        private void ChooseSentence()
        {
            // Integer Random.Range excludes its upper bound, so any index of the array can come
            // up.
            m_CurrentThinkingStrategySentence = m_ThinkingStrategySentences[Random.Range(0, m_ThinkingStrategySentences.Length)];
        }
        #endregion

        #region METHODS - SAD STATE
        /// <summary>
        /// Runs once per sad reaction; m_IsSad blocks repeats until Reset clears it.
        /// </summary>
        protected override void Sad()
        {
            if (m_IsSad)
            {
                return;
            }

            AudioManager.Play(AudioEvents.ComputerBoss_Captured, pitch: Random.Range(0.9f, 1.2f), customVolume: 0.0f);

            if (m_GlitchHeadCoroutine != null)
            {
                StopCoroutine(m_GlitchHeadCoroutine);
                m_GlitchHeadCoroutine = null;
            }
            if (m_ComputeStrategyCoroutine != null)
            {
                StopCoroutine(m_ComputeStrategyCoroutine);
                m_ComputeStrategyCoroutine = null;
            }
            m_TXT_Strategy.text = "";

            #region SWITCH VISUAL SAD
            {

                // Every sparkle system fires at once here, where the idle loop fires one at a
                // time.
                foreach (ParticleSystem ps in m_PS_Sparkles)
                {
                    ps.Play();
                }

                HideFace();
                Reset();
                // Head shakes for 0.65 s with strength 0.4 and vibrato 100.
                m_Head.transform.DOShakePosition(0.65f, 0.4f, 100);
                m_IsSad = true;

                // The sad text slides for 1.5 s and then calls Idle to set up idle again.
                m_SadText.DOLocalMove(m_TextSadEndPosition.localPosition, 1.5f).SetEase(Ease.Linear).OnComplete(Idle);
            }
            #endregion
        }
        #endregion

        #region METHODS - DIE STATE
        /// <summary>
        /// Runs once; m_IsDead is set after Reset because Reset clears it.
        /// </summary>
        protected override void Die()
        {
            if (m_IsDead)
            {
                return;
            }

            // Reports the win to the boss manager before any death visuals start.
            BossManager.Instance.onWinComputer?.Invoke();
            AudioManager.Play(AudioEvents.BossComputer_Death, customVolume: 0.0f);

            #region SWITCH VISUAL DIE
            {
                StopGlitch();

                if (m_ComputeStrategyCoroutine != null)
                    StopCoroutine(m_ComputeStrategyCoroutine);
                m_TXT_Strategy.text = "";
                Reset();

                m_IsDead = true;

                #region FADER OFF 
                {
                    foreach (SpriteRenderer visual in m_FaceVisual)
                    {
                        visual.DOFade(0.0f, 0.0f);
                    }
                }
                #endregion

                #region TXT DIE 
                {
                    // Death text starts fully transparent, fades in over 0.2 s, shakes for 4 s and
                    // starts fading out at 3 s.
                    m_TextDie.alpha = 0.0f;
                    m_TextDie.gameObject.SetActive(true);
                    m_TextDie.DOFade(1.0f, 0.2f);
                    m_TextDie.transform.DOShakePosition(4.0f, 0.2f, 100);
                    m_TextDie.DOFade(0.0f, 0.2f).SetDelay(3.0f);
                }
                #endregion

                #region EPIC DEATH ANIMATION
                {
                    StartCoroutine(CO_DieAnimation());
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Death timeline, counted from Die: arms jitter and their lights flicker from 3 s, hands
        /// drop and arm lines fade from 3 s, body fades from 4 s to 5 s, and the object is
        /// destroyed at 5 s.
        /// </summary>
        private IEnumerator CO_DieAnimation()
        {
            float delay = 2.0f;

            #region GLITCH TOP
            yield return new WaitForSeconds(1.0f);

            foreach (ComputerArmReferences armReference in m_ArmReferences)
            {
                // Expects a RoboticArmHeadMovement on the same object as each arm reference; the
                // small radius with very high speed and no rotation smoothing makes the arm head
                // jitter.
                RoboticArmHeadMovement armMovement = armReference.GetComponent<RoboticArmHeadMovement>();
                armMovement.Radius = 0.2f;
                armMovement.Speed = 100000.0f;
                armMovement.RotationSpeed = 0.0f;
                armMovement.RotationSmoothTime = 0.0f;

                // Tween delays count from this point, 1 s into the death, so the lights go off, on
                // at 0.4, off and back to 0.4 at 3.0, 3.2, 3.4 and 3.6 s.
                armReference.HaloLight.DOFade(0.0f, 0.2f).SetDelay(delay + 0.0f);
                armReference.HaloLight.DOFade(0.4f, 0.2f).SetDelay(delay + 0.2f);
                armReference.HaloLight.DOFade(0.0f, 0.2f).SetDelay(delay + 0.4f);
                armReference.HaloLight.DOFade(0.4f, 1f).SetDelay(delay + 0.6f);

                armReference.Light.DOFade(0.0f, 0.2f).SetDelay(delay + 0.0f);
                armReference.Light.DOFade(0.4f, 0.2f).SetDelay(delay + 0.2f);
                armReference.Light.DOFade(0.0f, 0.2f).SetDelay(delay + 0.4f);
                armReference.Light.DOFade(0.4f, 1f).SetDelay(delay + 0.6f);
            }
            #endregion

            #region ARM 
            {
                yield return new WaitForSeconds(2.0f);

                foreach (ComputerArmReferences armReference in m_ArmReferences)
                {
                    // The movement script is turned off before the hand tween so it no longer
                    // drives the hand.
                    armReference.GetComponent<RoboticArmHeadMovement>().enabled = false;

                    // Hands fall 20 to 29 units, since the integer upper bound is exclusive, over
                    // 1 to 2 s.
                    armReference.Hand.DOLocalMoveY(armReference.Hand.transform.localPosition.y - Random.Range(20, 30), Random.Range(1.0f, 2.0f));

                    Color color1 = armReference.Arm.startColor;
                    Color color2 = armReference.Arm.endColor;

                    color1.a = 0.0f;
                    color2.a = 0.0f;

                    // Tweens the arm line from its current start and end colours to the same
                    // colours with zero alpha over 1 s.
                    armReference.Arm.DOColor(new Color2(armReference.Arm.startColor, armReference.Arm.endColor), new Color2(color1, color2), 1.0f);
                }
            }
            #endregion

            #region FADEOUT BODY
            {
                foreach (SpriteRenderer body in m_Body)
                {
                    body.DOFade(0.0f, 1.0f).SetDelay(1.0f);
                }
            }
            #endregion

            // Destroys the boss 2 s after this point, which is when the body fade ends.
            Destroy(gameObject, 2.0f);
        }

        /// <summary>
        /// Shared by every state change: clears all state flags, kills text and head tweens without
        /// completing them, restores their positions, stops typing and draws a new idle delay.
        /// </summary>
        private void Reset()
        {
            m_IsHappy = false;
            m_Idle = false;
            m_IsSad = false;
            m_IsThinking = false;
            m_IsDead = false;

            // Tweens are killed before positions are restored so a running tween cannot move them
            // again.
            m_SadText.DOKill(false);
            m_HappyText.DOKill(false);
            m_Head.DOKill(false);

            m_Head.transform.localPosition = m_HeadDefaultPlace;
            m_SadText.transform.localPosition = m_TextStartingPosition.localPosition;
            m_HappyText.transform.localPosition = m_TextStartingPosition.localPosition;

            if (m_ComputeStrategyCoroutine != null)
                StopCoroutine(m_ComputeStrategyCoroutine);
            m_TXT_Strategy.text = "";

            m_WaitingTimeBeforeThinkCounter = 0.0f;
            // New delay within m_WaitingTimeBeforeThink that Idle counts toward before thinking.
            m_WaitingTimeBeforeThinkDelay = Random.Range(m_WaitingTimeBeforeThink.x, m_WaitingTimeBeforeThink.y);
        }

        /// <summary>
        /// Turns the face sprites off without changing their colour or alpha, so ShowFace brings
        /// back the same look.
        /// </summary>
        private void HideFace()
        {
            foreach (SpriteRenderer face in m_FaceVisual)
            {
                face.enabled = false;
            }
        }

        private void ShowFace()
        {
            foreach (SpriteRenderer face in m_FaceVisual)
            {
                face.enabled = true;
            }
        }
        #endregion
    }
}
