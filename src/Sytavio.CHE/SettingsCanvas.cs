using System;
using DG.Tweening;
using Febucci.UI.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using Sytavio.SaveSystem;
using UnityEngine.Serialization;

namespace Sytavio.CHE
{
    /// <summary>
    /// Settings panel that mirrors DataManager.Instance.SettingData. OnEnable copies the saved
    /// values into checkmarks, sliders, index fields and labels, then slides the panel in. Each
    /// toggle, arrow and slider handler writes its change straight back into SettingData and
    /// applies it where the code does (screen mode, resolution, frame rate, CRT, music volume);
    /// toggles and arrows also raise OnModifySettings. Close slides the panel out, saves the
    /// settings and returns the game to the state captured on enable.
    /// </summary>
    public class SettingsCanvas : MonoBehaviour
    {
        /// <summary>
        /// Backdrop image, faded to 0.7 alpha when the panel opens and to 0 when it closes.
        /// </summary>
        [SerializeField] private Image m_Background;
        /// <summary>
        /// Panel root that moves between the two transforms below by their localPosition. Each open
        /// snaps it to m_DefaultPlace and tweens it to m_PlaceToReach; Close tweens it back to
        /// m_DefaultPlace.
        /// </summary>
        [SerializeField] private Transform m_Container;
        [SerializeField] private Transform m_PlaceToReach;
        [SerializeField] private Transform m_DefaultPlace;
        
        /// <summary>
        /// Tab buttons, paired one-to-one with the containers below. Each Show*Settings method
        /// enables exactly one button, activates its matching container and disables the other
        /// three of each.
        /// </summary>
        [Header("Button")]
        [SerializeField] private ButtonSettings m_GameplayButton;
        [SerializeField] private ButtonSettings m_GraphicsButton;
        [SerializeField] private ButtonSettings m_AudioButton;
        [SerializeField] private ButtonSettings m_TwitchButton;

        [Header("Containers")] [SerializeField] private GameObject m_GameplayContainer;
        [SerializeField] private GameObject m_GraphicsContainer;
        [SerializeField] private GameObject m_AudioContainer;
        [SerializeField] private GameObject m_TwitchContainer;
        
        /// <summary>
        /// The check images here and under GRAPHICS show a boolean setting through their enabled
        /// state. Appear sets them from SettingData, and each Check* method flips the setting and
        /// then mirrors it on its image.
        /// </summary>
        [Header("GAMEPLAY")]
        [Header("Tile Animation")]
        [SerializeField] private Image m_GridAnimation;
        [SerializeField] private TMP_Text m_GridAnimationText;
        
        [Header("Tile Animation")]
        [SerializeField] private Image m_HoldToSellCheck;
        [SerializeField] private TMP_Text m_HoldToSell;
        
        [Header("GRAPHICS")]
        [Header("V-SYNC")]
        [SerializeField] private Image m_CheckVSync;
        [SerializeField] private GameObject m_VSyncContainer;

        /// <summary>
        /// Holds the frame-rate picker. Both Appear and CheckVSync keep it active only while VSync
        /// is off.
        /// </summary>
        [Header("FPS")]
        [SerializeField] private GameObject m_FPS_Container;
        
        [Header("CRT")]
        [SerializeField] private CRT m_CRTFilter;
        [SerializeField] private Slider m_CRT_Slider;
        
        [Header("BORDER EFFECTS")]
        [SerializeField] private Image m_BorderEffects;

        [Header("Full Screen")]
        [SerializeField] private Image m_FullScreen;
        
        [Header("Camera Parallax")]
        [SerializeField] private TMP_Text m_CameraParallaxText;
        [SerializeField] private Image m_CameraParallax;
        
        [Header("TwitchExtension")]
        [SerializeField] private TMP_Text m_TXT_TwitchExtension; 
        [SerializeField] private Image m_TwitchExtension;

        [Header("Camera Parallax")]
        [SerializeField] private TMP_Text m_ChromaticAberrationText;
        [SerializeField] private Image m_ChromaticAberration;
        
        [Header("AUDIO")]
        [Header("Music")]
        [SerializeField] private Slider m_MusicSlider;

        [Header("Sound Effect")]
        [SerializeField] private Slider m_SoundEffectSlider;
        
        [Header("Texts")]
        [SerializeField] private TMP_Text m_TextHeader;
        [SerializeField] private TMP_Text m_Header_Gameplay;
        [SerializeField] private TMP_Text m_Header_Graphics;
        [SerializeField] private TMP_Text m_Header_Audio;
        [SerializeField] private TMP_Text m_TextHeaderMusicVolume;
        [SerializeField] private TMP_Text m_TextHeaderSoundVolume;
        [SerializeField] private TMP_Text m_TextHeaderLanguage;
        [SerializeField] private TMP_Text m_TextHeaderCRT_Filter;
        [SerializeField] private TMP_Text m_TextHeaderBorderEffect;
        [SerializeField] private TMP_Text m_TextHeaderFullscreen;
        [SerializeField] private TMP_Text m_ResolutionTitle;
        [SerializeField] private TMP_Text m_Resolution;
        [SerializeField] private TMP_Text m_FPS_Title;
        [SerializeField] private TMP_Text m_FPS_Text;
        [SerializeField] private TMP_Text m_VSync_Text;
        [SerializeField] private TMP_Text m_RealLanguage;
        [SerializeField] private TMP_Text m_ControlsTitle;
        [SerializeField] private TMP_Text m_CurrentControls;

        [SerializeField] private TMP_Text m_Twitch_Title;
        [SerializeField] private TMP_Text m_Twitch_Auth_Explanation;
        [SerializeField] private TMP_Text m_Twitch_Activate;
        [SerializeField] private TMP_Text m_Twitch_Explanation;
        [SerializeField] private TMP_Text m_Twitch_Authenticate;
        [SerializeField] private TMP_Text m_Twitch_ActivateExtensionChaosMode;

        [Header("Texts Twitch")]
        [SerializeField] private TMP_Text m_TwitchConnectionStatus;

        /// <summary>
        /// Group shown only while the Twitch extension setting is on. OnEnable sets it instantly,
        /// and CheckTwitchExtension fades it.
        /// </summary>
        [SerializeField] private CanvasGroup m_CanvasGroupTwitch;

        /// <summary>
        /// Choices cycled by the resolution arrows, which wrap at both ends; m_ResolutionIndex
        /// selects the current entry. The index is loaded from SettingData.ResolutionIndex on
        /// enable. SettingData.ResolutionIndex is written back only in Close and in
        /// GetBest16by9Resolution.
        /// </summary>
        [SerializeField] private Vector2Int[] m_Resolutions;
        [SerializeField] private int m_ResolutionIndex;

        /// <summary>
        /// Frame-rate caps cycled by the FPS arrows with wrap-around. Unlike the resolution index,
        /// m_FPSIndex is saved into SettingData on every change by UpdateDataFPS.
        /// </summary>
        [SerializeField] private int[] m_FPSs;

        [SerializeField] private int m_FPSIndex;

        /// <summary>
        /// Panel input is turned off while the slide tweens run. Appear re-enables it only when the
        /// open slide completes, and Close disables it at once.
        /// </summary>
        [SerializeField] private NavigationLayer m_NavigationLayer;

        [Header("Language")]
        [SerializeField] private int m_LanguageIndex;
        
        [Header("Controls")]
        [SerializeField] private int m_ControlIndex;
        
        /// <summary>
        /// Raised after toggle and arrow changes. The slider handlers and the tab switches never
        /// raise it.
        /// </summary>
        public Action OnModifySettings;

        /// <summary>
        /// Captured from GameManager when the panel is enabled, and handed to BackToPreviousState
        /// once the close slide ends.
        /// </summary>
        private State m_PreviousState;
        
        /// <summary>
        /// Subscribing in Start rather than OnEnable keeps both handlers attached while the panel
        /// is inactive. UpdateUser guards itself with isActiveAndEnabled, but Traduction has no
        /// such check and rewrites labels even while the panel is hidden.
        /// </summary>
        private void Start()
        {
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage += Traduction;
            SingletonMonoBehaviour<TwitchManager>.Instance.OnUpdateUser += UpdateUser;
        }

        private void OnDestroy()
        {
            // The managers may already be gone when this panel is destroyed, so each unsubscribe
            // runs only if its instance still exists.
            if (SingletonMonoBehaviour<LocalizationManager>.Instance)
            {
                SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage -= Traduction;
            }

            if (SingletonMonoBehaviour<TwitchManager>.Instance)
            {
                SingletonMonoBehaviour<TwitchManager>.Instance.OnUpdateUser -= UpdateUser;
            }
        }

        private void OnEnable()
        {
            m_PreviousState = SingletonMonoBehaviour<GameManager>.Instance.PreviousState;
            
            // Indices are reloaded from the saved settings on every open, which discards whatever
            // index values were left from the last time the panel was shown.
            m_LanguageIndex = (int)DataManager.Instance.SettingData.CurrentLanguage;
            
            // DOKill stops a close fade that is still running, so it cannot override the new fade
            // to 0.7 over 0.2 seconds.
            m_Background.DOKill();
            m_Background.DOFade(0.7f, 0.2f);
            
            m_ResolutionIndex = DataManager.Instance.SettingData.ResolutionIndex;
            m_ControlIndex = (int)DataManager.Instance.SettingData.CurrentControls;
            
            m_CanvasGroupTwitch.DOKill();

            // Out-of-range saved indices fall back to 0 before any array lookup. For example, a
            // saved ResolutionIndex of 6 with five entries becomes 0; UpdateUIResolutionText then
            // displays that entry and Close saves 0.
            if (m_ResolutionIndex >= m_Resolutions.Length)
            {
                m_ResolutionIndex = 0;
            }
            
            m_FPSIndex = DataManager.Instance.SettingData.FPS_Index;
            
            if (m_FPSIndex >= m_FPSs.Length)
            {
                m_FPSIndex = 0;
            }
            
            // Appear restores the checkmarks and starts the slide. Traduction then fills every
            // label in the current language, including the Twitch status and the control name.
            Appear();
            Traduction();
            
            // A stored 80 sets the volume slider to 0.8. CRTValue is stored unscaled, so it is
            // assigned as is.
            m_MusicSlider.value = DataManager.Instance.SettingData.MusicVolume / 100.0f;
            m_SoundEffectSlider.value = DataManager.Instance.SettingData.EffectVolume / 100.0f;
            m_CRT_Slider.value = DataManager.Instance.SettingData.CRTValue;
            
            UpdateUIResolutionText();
            UpdateUIFPS();
            // The panel opens on the Gameplay tab each time; passing false means no tab sound
            // plays on open.
            ShowGameplaySettings(false);

            // The Twitch group's state is set instantly here, after the DOKill above, so a
            // leftover fade from CheckTwitchExtension cannot change alpha afterwards.
            if (DataManager.Instance.SettingData.TwitchExtension)
            {
                m_CanvasGroupTwitch.gameObject.SetActive(true);
                m_CanvasGroupTwitch.alpha = 1;
                m_CanvasGroupTwitch.interactable = true;
            }
            else
            {
                m_CanvasGroupTwitch.gameObject.SetActive(false);
                m_CanvasGroupTwitch.alpha = 0;
                m_CanvasGroupTwitch.interactable = false;
            }
        }

        /// <summary>
        /// Formats the selected entry as width x height; for example, (1920, 1080) gives
        /// "1920x1080". m_ResolutionIndex must already be within the array.
        /// </summary>
        private void UpdateUIResolutionText()
        {
            m_Resolution.text = m_Resolutions[m_ResolutionIndex].x + "x" + m_Resolutions[m_ResolutionIndex].y;
        }

        /// <summary>
        /// Appending "" turns the int into a string, so a cap of 60 shows "60".
        /// </summary>
        private void UpdateUIFPS()
        {
            m_FPS_Text.text = m_FPSs[m_FPSIndex] + "";
        }

        /// <summary>
        /// Reads the "settings" section of the current translation for the panel labels, then
        /// reuses the variable for the "twitch" section, which also supplies the not-initialized
        /// status text. Runs on open and whenever LocalizationManager raises OnChangeLanguage,
        /// including when the language arrows here raise it.
        /// </summary>
        private void Traduction()
        {
            JSONNode translation = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["settings"];
            
            m_TextHeader.text = (string)translation["header"];
            m_TextHeaderMusicVolume.text = (string)translation["music"];
            m_TextHeaderSoundVolume.text = (string)translation["sound"];
            m_TextHeaderLanguage.text = (string)translation["language"];
            m_TextHeaderCRT_Filter.text = (string)translation["CRT"];
            m_TextHeaderBorderEffect.text = (string)translation["border-effect"];
            m_TextHeaderFullscreen.text = (string)translation["fullscreen"];
            m_ResolutionTitle.text = (string)translation["resolution"];
            m_FPS_Title.text = (string)translation["fps"];
            m_ChromaticAberrationText.text = (string)translation["chromatic-aberration"];
            m_GridAnimationText.text = (string)translation["grid-animation"];
            m_CameraParallaxText.text = (string)translation["camera-parallax"];
            m_Header_Audio.text = (string)translation["header-audio"];
            m_Header_Graphics.text = (string)translation["header-graphics"];
            m_Header_Gameplay.text = (string)translation["header-gameplay"];
            m_VSync_Text.text = (string)translation["vsync"];
            m_RealLanguage.text = (string)translation["real-language"];
            m_ControlsTitle.text = (string)translation["controls-title"];
            m_HoldToSell.text = (string)translation["hold_to_sell"];
            
            translation = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["twitch"];
            
            m_Twitch_Explanation.text = (string)translation["settings-twitch-explanation"];
            m_Twitch_Title.text = (string)translation["settings-twitch-title"];
            m_Twitch_Auth_Explanation.text = (string)translation["settings-explanation-auth"];
            m_Twitch_Activate.text = (string)translation["settings-activate-extension"];
            m_Twitch_Authenticate.text = (string)translation["settings-authenticate"];
            m_Twitch_ActivateExtensionChaosMode.text = (string)translation["settings-explanation-chaos-mode"];
            
            // A logged-in status is shown only when a user with a non-empty display name exists;
            // otherwise the placeholder status is written.
            if (SingletonMonoBehaviour<TwitchManager>.Instance.User != null && !string.IsNullOrEmpty(SingletonMonoBehaviour<TwitchManager>.Instance.User.display_name))
            {
                UpdateUser();
            }
            else
            {
                m_TwitchConnectionStatus.text = (string)translation["not-initialized"];
            }
            // UpdateControlText reads the "settings" section again on its own, so it does not
            // depend on translation, which by now holds the twitch section.
            UpdateControlText();
        }
        
        /// <summary>
        /// Builds the status from the "logged-in" template by replacing every "&amp;" with the
        /// display name and every "|" with the user id. For example, the template "&amp; (|)" with
        /// name "viewer" and id "42" yields "viewer (42)". TwitchManager's User must be non-null
        /// here. While the panel is inactive the method does nothing, and OnEnable's Traduction
        /// refreshes the status on the next open.
        /// </summary>
        private void UpdateUser()
        {
            if(!isActiveAndEnabled) return;
            
            string username = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["twitch"]["logged-in"];
            username = username.Replace("&", SingletonMonoBehaviour<TwitchManager>.Instance.User.display_name);
            username = username.Replace("|", SingletonMonoBehaviour<TwitchManager>.Instance.User.id);
            m_TwitchConnectionStatus.text = username;
        }
        
        private void Appear()
        {
            // Checkmarks follow the saved flags. Only each image's enabled state changes, never
            // its GameObject.
            m_BorderEffects.enabled = DataManager.Instance.SettingData.BorderEffect;
            m_FullScreen.enabled = DataManager.Instance.SettingData.FullScreen;
            m_GridAnimation.enabled = DataManager.Instance.SettingData.GridAnimation;
            m_HoldToSellCheck.enabled = DataManager.Instance.SettingData.HoldToSell;
            m_CheckVSync.enabled = DataManager.Instance.SettingData.VSync;
            m_HoldToSellCheck.enabled = DataManager.Instance.SettingData.HoldToSell;
            m_ChromaticAberration.enabled = DataManager.Instance.SettingData.ChromaticAberration;
            m_CameraParallax.enabled = DataManager.Instance.SettingData.CameraParallax;
            m_TwitchExtension.enabled = DataManager.Instance.SettingData.TwitchExtension;
            
            // The frame-rate picker is hidden while VSync is on.
            m_FPS_Container.SetActive(!DataManager.Instance.SettingData.VSync);
            
            // Stops any slide in progress, such as an unfinished close, and snaps the panel to the
            // default position. Navigation stays blocked until the 0.65-second OutBack slide
            // finishes. SetUpdate(UpdateType.Normal, true) makes the slide ignore Time.timeScale,
            // so the panel still animates while the game is paused.
            m_Container.DOKill();
            m_Container.localPosition = m_DefaultPlace.localPosition;
            m_NavigationLayer.Interactable = false;
            m_Container.DOLocalMove(m_PlaceToReach.localPosition, 0.65f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true).onComplete += () => { m_NavigationLayer.Interactable = true; };
            AudioManager.Play(AudioEvents.Swoosh, pitch: UnityEngine.Random.Range(0.8f, 1.1f));
        }

        /// <summary>
        /// Navigation is disabled first, so no setting can change during the slide out. The slide
        /// ignores Time.timeScale and calls MainMenu only when it completes. The resolution index
        /// is copied into SettingData and stored right away, before the slide ends.
        /// </summary>
        public void Close()
        {
            m_NavigationLayer.Interactable = false;
            
            m_Background.DOKill();
            m_Background.DOFade(0, 0.2f);
            AudioManager.Play(AudioEvents.Close);
            
            m_Container.DOKill();
            m_Container.DOLocalMove(m_DefaultPlace.localPosition, 0.65f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true).OnComplete(MainMenu);
            StartCoroutine(CO_PlayCloseSound(0.4f));
            
            DataManager.Instance.SettingData.ResolutionIndex = m_ResolutionIndex;

            SaveSystem.Settings.Store();
        }

        /// <summary>
        /// WaitForSecondsRealtime ignores Time.timeScale. With a delay of 0.4, the second swoosh
        /// plays partway through the 0.65-second slide, even while the game is paused.
        /// </summary>
        private System.Collections.IEnumerator CO_PlayCloseSound(float delay)
        {
            yield return new WaitForSecondsRealtime(delay);
            AudioManager.Play(AudioEvents.Swoosh, pitch: UnityEngine.Random.Range(0.8f, 1.1f));
        }

        /// <summary>
        /// Runs as the OnComplete of the close slide, so the game state changes only after the
        /// panel has fully moved back.
        /// </summary>
        private void MainMenu()
        {
            SingletonMonoBehaviour<GameManager>.Instance.BackToPreviousState(m_PreviousState);
        }

        /// <summary>
        /// Stores the value on the 0 to 100 scale, so 0.45 becomes 45. If background music is
        /// playing, it also sets the current track's volume to the raw 0 to 1 value immediately.
        /// </summary>
        public void OnMusicValueChanged(float value)
        {
            DataManager.Instance.SettingData.MusicVolume = value * 100;
            
            if (AudioManager.IsPlaying(AudioEvents.BGM))
            {
                SingletonMonoBehaviour<AudioManager>.Instance.UpdateVolume(SingletonMonoBehaviour<BGM_Manager>.Instance.GetCurrentBGM(), value);
            }
        }

        /// <summary>
        /// CRT intensity is saved and applied unscaled, with no conversion between slider and
        /// filter.
        /// </summary>
        public void OnCRTValueChanged(float value)
        {
            DataManager.Instance.SettingData.CRTValue = value;
            m_CRTFilter.crtIntensity = value;
        }

        /// <summary>
        /// Only stores the effect volume, so 0.3 becomes 30. Nothing is applied here to sounds that
        /// are already playing.
        /// </summary>
        public void OnSoundValueChanged(float value)
        {
            DataManager.Instance.SettingData.EffectVolume = value * 100;
        }

        /// <summary>
        /// Flips the flag and mirrors it on the checkmark. Only when turning the effect on, it
        /// plays a pop: a scale to 1.1 over 0.2 seconds, then a second tween delayed by 0.2 seconds
        /// returns to 1.0 over 0.1 seconds, so the two run back to back. InterfaceManager's
        /// OnCheckSettingsBorderEffect is raised only on this turn-on path.
        /// </summary>
        public void CheckBorderEffect()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.BorderEffect = !DataManager.Instance.SettingData.BorderEffect;
            m_BorderEffects.enabled = DataManager.Instance.SettingData.BorderEffect;
            if (DataManager.Instance.SettingData.BorderEffect)
            {
                m_BorderEffects.transform.DOScale(Vector3.one * 1.1f, 0.2f).SetEase(Ease.OutBack);
                m_BorderEffects.transform.DOScale(Vector3.one * 1.0f, 0.1f).SetDelay(0.2f);
                SingletonMonoBehaviour<InterfaceManager>.Instance.OnCheckSettingsBorderEffect?.Invoke();
            }
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Switches Screen.fullScreenMode between FullScreenWindow and Windowed to match the flag.
        /// UpdateData then records the width and height of the selected resolution in SettingData.
        /// </summary>
        public void CheckFullScreen()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.FullScreen = !DataManager.Instance.SettingData.FullScreen;
            m_FullScreen.enabled = DataManager.Instance.SettingData.FullScreen;
            if (DataManager.Instance.SettingData.FullScreen)
            {
                m_FullScreen.transform.DOScale(Vector3.one * 1.1f, 0.2f).SetEase(Ease.OutBack);
                m_FullScreen.transform.DOScale(Vector3.one * 1.0f, 0.1f).SetDelay(0.2f);
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            }
            else
            {
                Screen.fullScreenMode = FullScreenMode.Windowed;
            }
            UpdateData();
            OnModifySettings?.Invoke();
        }

        public void CheckGridAnimation()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.GridAnimation = !DataManager.Instance.SettingData.GridAnimation;
            m_GridAnimation.enabled = DataManager.Instance.SettingData.GridAnimation;
            OnModifySettings?.Invoke();
        }

        public void CheckHoldToSell()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.HoldToSell = !DataManager.Instance.SettingData.HoldToSell;
            m_HoldToSellCheck.enabled = DataManager.Instance.SettingData.HoldToSell;
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Flips the same BorderEffect flag as CheckBorderEffect, but without the pop animation or
        /// the InterfaceManager notification.
        /// </summary>
        public void CheckScreenBorderEffect()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.BorderEffect = !DataManager.Instance.SettingData.BorderEffect;
            m_BorderEffects.enabled = DataManager.Instance.SettingData.BorderEffect;
            OnModifySettings?.Invoke();
        }

        public void CheckParallax()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.CameraParallax = !DataManager.Instance.SettingData.CameraParallax;
            m_CameraParallax.enabled = DataManager.Instance.SettingData.CameraParallax;
            OnModifySettings?.Invoke();
        }

        public void CheckChromaticAberration()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.ChromaticAberration = !DataManager.Instance.SettingData.ChromaticAberration;
            m_ChromaticAberration.enabled = DataManager.Instance.SettingData.ChromaticAberration;
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// vSyncCount 1 syncs to every vertical blank. When VSync is turned off, UpdateFPS
        /// re-applies the selected cap, because Unity ignores targetFrameRate on most platforms
        /// while vSyncCount is above 0.
        /// </summary>
        public void CheckVSync()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            DataManager.Instance.SettingData.VSync = !DataManager.Instance.SettingData.VSync;
            if (DataManager.Instance.SettingData.VSync)
            {
                QualitySettings.vSyncCount = 1;
            }
            else
            {
                QualitySettings.vSyncCount = 0;
                UpdateFPS();
            }

            m_FPS_Container.SetActive(!DataManager.Instance.SettingData.VSync);
            m_CheckVSync.enabled = DataManager.Instance.SettingData.VSync;
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Kills any running fade first, so two fades never compete for alpha. Turning the
        /// extension off deactivates the group at once, so the 0.25-second fade to 0 is not seen;
        /// it leaves alpha at 0 for the next fade in. Both fades use SetUpdate(true), so they also
        /// run while the game is paused.
        /// </summary>
        public void CheckTwitchExtension()
        {
            m_CanvasGroupTwitch.DOKill();

            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            DataManager.Instance.SettingData.TwitchExtension = !DataManager.Instance.SettingData.TwitchExtension;
            m_TwitchExtension.enabled = DataManager.Instance.SettingData.TwitchExtension;
            if (DataManager.Instance.SettingData.TwitchExtension)
            {
                m_CanvasGroupTwitch.gameObject.SetActive(true);
                
                m_CanvasGroupTwitch.DOFade(1, 0.25f).SetUpdate(true);
                m_CanvasGroupTwitch.interactable = true;
            }
            else
            {
                m_CanvasGroupTwitch.gameObject.SetActive(false);
                m_CanvasGroupTwitch.DOFade(0, 0.25f).SetUpdate(true);
                m_CanvasGroupTwitch.interactable = false;
            }
            
            OnModifySettings?.Invoke();
        }
        
        /// <summary>
        /// Steps back with wrap-around; with four entries, index 0 goes to 3. It applies the
        /// resolution, records its width and height in SettingData and refreshes the label. The
        /// index itself reaches SettingData only in Close.
        /// </summary>
        public void LeftArrow_Resolution()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_ResolutionIndex--;
            
            if (m_ResolutionIndex < 0)
            {
                m_ResolutionIndex = m_Resolutions.Length - 1;
            }
            
            UpdateResolution();
            UpdateData();
            UpdateUIResolutionText();
            
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Steps forward and wraps past the last entry to 0, then applies, records and labels the
        /// resolution the same way as the left arrow.
        /// </summary>
        public void RightArrow_Resolution()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_ResolutionIndex++;
            
            if (m_ResolutionIndex >= m_Resolutions.Length)
            {
                m_ResolutionIndex = 0;
            }

            UpdateResolution();
            UpdateData();
            UpdateUIResolutionText();
            
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Steps back through m_FPSs, wrapping from 0 to the last entry; with {30, 60, 120}, index
        /// 0 becomes 2 and the cap becomes 120. It then applies the cap, updates the label and
        /// saves both the cap and the index.
        /// </summary>
        public void LeftArrow_FPS()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_FPSIndex--;
            
            if (m_FPSIndex < 0)
            {
                m_FPSIndex = m_FPSs.Length - 1;
            }
            
            UpdateFPS();
            UpdateUIFPS();
            UpdateDataFPS();
            
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Steps forward, wrapping past the end to 0, then applies, labels and saves the cap the
        /// same way as the left arrow.
        /// </summary>
        public void RightArrow_FPS()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_FPSIndex++;

            if (m_FPSIndex >= m_FPSs.Length)
            {
                m_FPSIndex = 0;
            }

            UpdateFPS();
            UpdateUIFPS();
            UpdateDataFPS();
            
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Saves both the cap value and its index, so the picker reopens on the same entry.
        /// </summary>
        private void UpdateDataFPS()
        {
            DataManager.Instance.SettingData.TargetFPS = m_FPSs[m_FPSIndex];
            DataManager.Instance.SettingData.FPS_Index = m_FPSIndex;
        }
        
        /// <summary>
        /// Copies only the width and height of the selected entry; m_ResolutionIndex must be in
        /// range.
        /// </summary>
        private void UpdateData()
        {
            DataManager.Instance.SettingData.Width = m_Resolutions[m_ResolutionIndex].x;
            DataManager.Instance.SettingData.Height = m_Resolutions[m_ResolutionIndex].y;
        }

        /// <summary>
        /// The fullscreen flag comes from SettingData, so changing the resolution keeps the current
        /// fullscreen choice.
        /// </summary>
        private void UpdateResolution()
        {
            Screen.SetResolution(m_Resolutions[m_ResolutionIndex].x, m_Resolutions[m_ResolutionIndex].y, DataManager.Instance.SettingData.FullScreen);
        }
        
        private void UpdateFPS()
        {
            Application.targetFrameRate = m_FPSs[m_FPSIndex];
            DataManager.Instance.SettingData.TargetFPS = m_FPSs[m_FPSIndex];
        }

        /// <summary>
        /// OnEnable passes false so that opening the panel plays no tab sound; calls without an
        /// argument play it.
        /// </summary>
        public void ShowGameplaySettings(bool play = true)
        {
            if(play) AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_GameplayButton.Enable();
            m_GraphicsButton.Disable();
            m_AudioButton.Disable();
            m_TwitchButton.Disable();
            m_AudioContainer.SetActive(false);
            m_GraphicsContainer.SetActive(false);
            m_GameplayContainer.SetActive(true);
            m_TwitchContainer.SetActive(false);
        }

        public void ShowAudioSettings()
        {
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_GameplayButton.Disable();
            m_GraphicsButton.Disable();
            m_AudioButton.Enable();
            m_TwitchButton.Disable();
            
            m_GraphicsContainer.SetActive(false);
            m_GameplayContainer.SetActive(false);
            m_AudioContainer.SetActive(true);
            m_TwitchContainer.SetActive(false);
        }

        public void ShowGraphicsSettings()
        {
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_GameplayButton.Disable();
            m_GraphicsButton.Enable();
            m_AudioButton.Disable();
            m_TwitchButton.Disable();
            
            m_GameplayContainer.SetActive(false);
            m_AudioContainer.SetActive(false);
            m_GraphicsContainer.SetActive(true);
            m_TwitchContainer.SetActive(false);
        }

        public void ShowTwitchSettings()
        {
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            m_GameplayButton.Disable();
            m_GraphicsButton.Disable();
            m_AudioButton.Disable();
            m_TwitchButton.Enable();
            
            m_GameplayContainer.SetActive(false);
            m_AudioContainer.SetActive(false);
            m_GraphicsContainer.SetActive(false);
            m_TwitchContainer.SetActive(true);
        }

        /// <summary>
        /// Wraps below 0 to 10. After saving the choice, it raises LocalizationManager's
        /// OnChangeLanguage itself. That re-runs Traduction on this panel and calls every other
        /// handler attached to the event.
        /// </summary>
        public void LeftArrow_Language()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_LanguageIndex--;
            
            if (m_LanguageIndex < 0)
            {
                m_LanguageIndex = 10;
            }
            
            DataManager.Instance.SettingData.CurrentLanguage = (Language)m_LanguageIndex;
            
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage?.Invoke();
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Wraps above 10 back to 0, so 10 becomes 0, then saves and broadcasts the change the same
        /// way as the left arrow.
        /// </summary>
        public void RightArrow_Language()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_LanguageIndex++;
            
            if (m_LanguageIndex > 10)
            {
                m_LanguageIndex = 0;
            }
            
            DataManager.Instance.SettingData.CurrentLanguage = (Language)m_LanguageIndex;
            
            SingletonMonoBehaviour<LocalizationManager>.Instance.OnChangeLanguage?.Invoke();
            OnModifySettings?.Invoke();
        }


        /// <summary>
        /// With only two schemes, both arrows swap the index between 0 and 1. The label is
        /// refreshed right after the choice is saved.
        /// </summary>
        public void LeftArrow_Controls()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_ControlIndex--;
            
            if (m_ControlIndex < 0)
            {
                m_ControlIndex = 1;
            }
            
            DataManager.Instance.SettingData.CurrentControls = (ControlType) m_ControlIndex;
            UpdateControlText();
            OnModifySettings?.Invoke();
        }

        public void RightArrow_Controls()
        {
            AudioManager.Play(AudioEvents.UI_Toggle, pitch: UnityEngine.Random.Range(0.9f, 1.1f));
            
            m_ControlIndex++;
            
            if (m_ControlIndex > 1)
            {
                m_ControlIndex = 0;
            }
            
            DataManager.Instance.SettingData.CurrentControls = (ControlType) m_ControlIndex;
            UpdateControlText();
            OnModifySettings?.Invoke();
        }

        /// <summary>
        /// Maps the index to its translation key. Only 0 and 1 have keys, which matches the range
        /// the arrows keep.
        /// </summary>
        private void UpdateControlText()
        {
            string control = "";
            
            switch (m_ControlIndex)
            {
                case 0:
                    control = "drag_and_drop";
                    break;
                case 1:
                    control = "click_to_move";
                    break;
            }
            
            m_CurrentControls.text = (string)SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["settings"][control];
        }

        /// <summary>
        /// Opening each Twitch link is delegated to TwitchManager.
        /// </summary>
        public void OpenTwitchUI()
        {
            SingletonMonoBehaviour<TwitchManager>.Instance.OpenLink();
        }

        public void OpenTwitchExtension()
        {
            SingletonMonoBehaviour<TwitchManager>.Instance.OpenExtensionLink();
        }

        public void OpenTwitchExplanation()
        {
            SingletonMonoBehaviour<TwitchManager>.Instance.OpenTwitchExplanationLink();
        }
        
        /// <summary>
        /// Scans m_Resolutions for entries whose width-to-height ratio lies within 0.01 of 16/9
        /// (about 1.7778) and keeps the widest. For example, 1920x1080 and 1366x768 (ratio about
        /// 1.7786) qualify, while 1280x1024 (ratio 1.25) does not. Each new widest match writes its
        /// index into SettingData.ResolutionIndex, so the saved index ends on the chosen entry;
        /// ties keep the first match. If nothing qualifies, it returns 1280x720 and leaves the
        /// saved index unchanged.
        /// </summary>
        public Vector2Int GetBest16by9Resolution()
        {
            int index = 0;
            
            Vector2Int best16by9Resolution = Vector2Int.zero;

            foreach (var resolution in m_Resolutions)
            {
                if (Mathf.Abs(((float)resolution.x / resolution.y - (16.0f / 9.0f))) < 0.01f && resolution.x > best16by9Resolution.x)
                {
                    best16by9Resolution = new Vector2Int(resolution.x, resolution.y);
                    DataManager.Instance.SettingData.ResolutionIndex = index;
                }

                index++;
            }
            
            if (best16by9Resolution == Vector2Int.zero)
            {
                best16by9Resolution = new Vector2Int(1280, 720);
            }


            return best16by9Resolution;
        }
    }
}
