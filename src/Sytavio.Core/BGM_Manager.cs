/*
 * Keeps every background-music track looping at once and moves between them by changing volumes,
 * never by stopping clips. StartAudio starts all tracks with only the main-menu one audible and
 * marks the manager initialized. SwitchBGM mutes every track except the new and the previous one
 * and resets the fade counter. Update then raises the new track and lowers the old one over
 * m_FadeDuration seconds. When the application regains focus after StartAudio, all tracks are
 * started again if the main-menu track is no longer playing.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.Core
{
    public class BGM_Manager : SingletonMonoBehaviour<BGM_Manager>
    {

        [SerializeField] private string m_CurrentBGM = "BGM";
        [SerializeField] private string m_PreviousBGM = "BGM";

        [SerializeField] private float m_FadeDuration = 1f;
        /// <summary>
        /// Fade progress from 0 to 1; any value of 1 or more means no crossfade is running, so
        /// Update does nothing.
        /// </summary>
        [SerializeField] private float m_FadeDurationCounter = 1f;

        float m_FadeOutDuration;
        float m_FadeInDuration;

        /// <summary>
        /// Set only by StartAudio, so a focus change before that call does not start any tracks.
        /// </summary>
        bool m_Initialize;

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                RestartMainMenuBGMIfNeeded();
            }
        }

        private void RestartMainMenuBGMIfNeeded()
        {
            if (!m_Initialize)
                return;

            // Only the main-menu track is checked; if it stopped, every track is replayed silent
            // and only the current one is raised to the music volume.
            if (!AudioManager.IsPlaying(AudioEvents.BGM_MainMenu))
            {
                AudioManager.Play(AudioEvents.BGM_MainMenu, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Clock, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Computer, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Geisha, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Mask, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Portal, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Fish, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Deer, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Final, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM_Shop, true, null, 0f);
                AudioManager.Play(AudioEvents.BGM, true, null, 0f);
                // MusicVolume is divided by 100, so a setting of 75 becomes a volume of 0.75.
                SingletonMonoBehaviour<AudioManager>.Instance.UpdateVolume(m_CurrentBGM, DataManager.Instance.SettingData.MusicVolume / 100f );
            }
        }

        public void StartAudio()
        {
            // All tracks start together, so a later switch only has to change volumes.
            AudioManager.Play(AudioEvents.BGM_MainMenu, true, null, DataManager.Instance.SettingData.MusicVolume / 100f );
            AudioManager.Play(AudioEvents.BGM_Clock, true, null, 0f);
			AudioManager.Play(AudioEvents.BGM_Computer, true, null, 0f);
			AudioManager.Play(AudioEvents.BGM_Geisha, true, null, 0f);
			AudioManager.Play(AudioEvents.BGM_Mask, true, null, 0f);
			AudioManager.Play(AudioEvents.BGM_Portal, true, null, 0f);
			AudioManager.Play(AudioEvents.BGM_Fish, true, null, 0f);
			AudioManager.Play(AudioEvents.BGM_Deer, true, null, 0f);
            AudioManager.Play(AudioEvents.BGM_Final, true, null, 0f);
            AudioManager.Play(AudioEvents.BGM_Shop, true, null, 0f);
            AudioManager.Play(AudioEvents.BGM, true, null, 0f);
            m_Initialize = true;
        }
       
        
        public string GetCurrentBGM()
        {
            return m_CurrentBGM;
        }

        
        void Update()
        {
            float MUSIC_IN_SETTINGS = DataManager.Instance.SettingData.MusicVolume / 100f;
            // The volume setting is read every frame, so changing it mid-fade moves both fade
            // targets.
            if( m_FadeDurationCounter >= 1.0f || m_CurrentBGM.Equals(m_PreviousBGM)) return;
            // With a duration of 1 at 60 fps each frame adds about 0.0167, so the fade takes about
            // 60 frames; Lerp clamps the last overshoot to exactly 1.
            m_FadeDurationCounter += Time.deltaTime/ m_FadeDuration;
            SingletonMonoBehaviour<AudioManager>.Instance.UpdateVolume(m_CurrentBGM, Mathf.Lerp(0f, MUSIC_IN_SETTINGS , m_FadeDurationCounter));
            SingletonMonoBehaviour<AudioManager>.Instance.UpdateVolume(m_PreviousBGM, Mathf.Lerp(MUSIC_IN_SETTINGS, 0f, m_FadeDurationCounter ));
        }

        public void SwitchBGM(string newBGM)
        {
            // Switching to the track already current does nothing and leaves any running fade
            // alone.
            if (m_CurrentBGM == newBGM) return;
            string previousBGM = m_CurrentBGM;
            // These names are the keys passed to UpdateVolume; a track left off this list is not
            // muted on a switch.
            string[] bgms = new[] { "BGM", "BGM_MainMenu", "BGM_Clock", "BGM_Computer" , "BGM_Geisha", "BGM_Mask", "BGM_Portal", "BGM_Fish", "BGM_Deer", "BGM_Final", "BGM_Shop"};

            foreach (string bgm in bgms)
            {
                // The new and previous tracks are left alone here because Update sets their
                // volumes from the next frame on.
                if (bgm != newBGM && bgm != previousBGM)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.UpdateVolume(bgm, 0f);
                }
            }

            // If this switch happens mid-fade, the half-faded track becomes the previous one, and
            // Update sets it straight back to full volume before fading it out.
            m_PreviousBGM = previousBGM;
            m_CurrentBGM = newBGM;
            m_FadeDurationCounter = 0f;
        }
    }
}
