/*
 * Plays, stops, pauses and mixes named sound events for a Unity scene from one singleton
 * component. Static entry points turn an enum value into its name and pass it to _PlayEvent.
 * _PlayEvent checks the enable and pause flags and the per-event limits, picks an AudioSource,
 * applies pitch and preset, and starts the _Play coroutine. 2D sounds take their source from a
 * pool on this object, and positional sounds take one from a per-transform pool. Every running
 * playback is recorded per event name together with its coroutine, and stopping, pausing and
 * volume changes walk those records. Finished or stopped sources go back to the pool they came
 * from, and Awake must run first because it builds the collections and the initial pool.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using Sytavio.Core;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Reflection;

namespace Sytavio.Module.Audio
{
    /// <summary>
    /// Attach this class to an empty gameobject in the first scene,
    /// it will last until the end of the program and any sound can be called using:
    /// AudioManager.Play(SoundEnum.SoundToPlay);
    /// </summary>
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        /// <summary>
        /// Default fade-in length in seconds. At 0 the _Play coroutine skips the ramp and sets the
        /// full volume at once.
        /// </summary>
        private const float TIME_TO_FADE_IN = 0;
        /// <summary>
        /// Default fade-out in seconds for every stop path unless a caller passes its own.
        /// _StopSound ramps the volume down over this time before stopping the source.
        /// </summary>
        private const float TIME_TO_FADE_OUT = 0.25f;
        /// <summary>
        /// Default start delay in seconds. _Play waits only when the delay is above 0.
        /// </summary>
        private const float DELAY = 0;

        /// <summary>
        /// Names of exposed parameters on the two mixers. Awake reads them and the volume methods
        /// write them, so they must match the parameters exposed on the mixer assets.
        /// </summary>
        private const string MAIN_AUDIO_MIXER_VOLUME = "MainVolume";
        private const string AMBIENCE_AUDIO_MIXER_VOLUME = "AmbienceVolume";

        /// <summary>
        /// An enum member whose name equals this string makes _PlayEvent return null before any
        /// event lookup, so it can serve as an empty selection.
        /// </summary>
        private const string NONE_SOUND_ENUM = "None";

        /// <summary>
        /// Max distance, in world units, given to a positional source by ApplyBasePreset when its
        /// event has no usable 3D preset.
        /// </summary>
        private const float PRESET_AUDIO_SOURCE_MAX_DISTANCE = 25;

        /// <summary>
        /// Number of AudioSources Awake adds to this object up front. The pool still grows by one
        /// whenever a 2D play finds it empty.
        /// </summary>
        [SerializeField]
        private int m_InitialSourceCount = 4;
        /// <summary>
        /// Event table looked up by name for clips, volume, pitch, sound type, limits and 3D preset
        /// on every play, stop-by-type and volume update.
        /// </summary>
        [SerializeField]
        private AudioEventsData m_AudioEventFile;

        /// <summary>
        /// Its mixer carries the master volume parameter. No source is routed to this group by this
        /// code.
        /// </summary>
        [SerializeField]
        private AudioMixerGroup m_MainAudioMixer;
        /// <summary>
        /// Output group for Ambience events and owner of the ambience volume parameter.
        /// </summary>
        [SerializeField]
        private AudioMixerGroup m_AmbianceAudioMixer;
        /// <summary>
        /// Output group for SoundEffect events.
        /// </summary>
        [SerializeField]
        private AudioMixerGroup m_SoundEffectAudioMixer;

        /// <summary>
        /// Type carrying AudioEnumAttribute, found once in Awake. IntToMainEnum returns null while
        /// this is null.
        /// </summary>
        private Type m_MainAudioEnumType;


        /// <summary>
        /// Idle 2D sources, all attached to this manager's own GameObject. _PlayEvent dequeues from
        /// here and _Play or _StopSound enqueue back, so a source sits here only while it plays
        /// nothing.
        /// </summary>
        private Queue<AudioSource> m_AvailableSources;
        /// <summary>
        /// Active playbacks per event name, each with its source and the coroutine driving it.
        /// Queues are filtered in place: the code dequeues Count items and re-enqueues the ones to
        /// keep, which preserves order. Records leave when a sound finishes or is stopped, but
        /// event keys stay.
        /// </summary>
        private Dictionary<string, Queue<SoundData>> m_BeingPlayedSourcesData;
        /// <summary>
        /// For each positional transform, its idle sources waiting for reuse. A source leaves this
        /// queue while playing and is put back when it finishes or is stopped.
        /// </summary>
        private Dictionary<Transform, Queue<AudioSource>> m_BeingPlayedTransformSourcesData;
        /// <summary>
        /// Per event name, the last auto-pitch value and the time it was applied. Awake builds it
        /// again.
        /// </summary>
        private Dictionary<string, AutoPitchData> m_AutoPitchInfo = new Dictionary<string, AutoPitchData>();

        // Boolean to check if the audio is enabled/disabled
        private bool m_AudioActive = true;
        /// <summary>
        /// Per-type switches checked by CanPlaySound. SetAudioEnabled with a type only changes them
        /// while the whole audio is enabled.
        /// </summary>
        private bool m_SoundEffectAudioActive = true;
        private bool m_AmbienceAudioActive = true;

        // Pause states
        private bool m_AudioPaused = false;
        /// <summary>
        /// Per-type pause flags. PauseAllSounds sets both along with the global flag, so a global
        /// pause also blocks new sounds of either type in CanPlaySound.
        /// </summary>
        private bool m_SoundEffectAudioPaused = false;
        private bool m_AmbienceAudioPaused = false;

        // Volume
        private float m_SavedMainMixerVolume;
        /// <summary>
        /// Last known values of the two mixer volume parameters, read in Awake. VolumeOn and
        /// AmbienceVolumeOn write them back after a mute, and only SetVolume updates the main one
        /// afterwards.
        /// </summary>
        private float m_SavedAmbienceMixerVolume;

        /// <summary>
        /// Record of one playback: the source plus the _Play coroutine, so a stop can halt the
        /// coroutine before it returns the source to a pool itself.
        /// </summary>
        private struct SoundData
        {
            public AudioSource Source;
            public Coroutine Routine;

            /// <summary>
            /// Leaves Routine null. StopSoundData checks for that before stopping a coroutine.
            /// </summary>
            public SoundData(AudioSource source)
            {
                Source = source;
                Routine = null;
            }

            public SoundData(AudioSource source, Coroutine routine)
            {
                Source = source;
                Routine = routine;
            }
        }

        /// <summary>
        /// Auto-pitch state of one event. Because it is a struct, a value read from the dictionary
        /// is a copy and must be stored back after changes.
        /// </summary>
        private struct AutoPitchData
        {
            public float CurrentPitch;
            public float Timestamp;

            public AutoPitchData(float currentPitch, float timestamp)
            {
                CurrentPitch = currentPitch;
                Timestamp = timestamp;
            }
        }

        public AudioMixerGroup AmbianceAudioMixer
        {
            get => m_AmbianceAudioMixer;
            set => m_AmbianceAudioMixer = value;
        }

        public AudioEventsData AudioEventFile
        {
            get => m_AudioEventFile;
            set => m_AudioEventFile = value;
        }

#region Unity Events

        /// <summary>
        /// Builds every collection before any play can run, then fills the 2D pool and records the
        /// current mixer volumes.
        /// </summary>
        private void Awake()
        {
            m_MainAudioEnumType = FindAudioEnumType();

            m_AvailableSources = new Queue<AudioSource>();
            m_BeingPlayedSourcesData = new Dictionary<string, Queue<SoundData>>();
            m_BeingPlayedTransformSourcesData = new Dictionary<Transform, Queue<AudioSource>>();
            m_AutoPitchInfo = new Dictionary<string, AutoPitchData>();

            //Create the first pool of AudioSource components
            for (int i = 0; i < m_InitialSourceCount; i++)
            {
                AddNew2DAudioSourceComponent();
            }

            // Read here so VolumeOn and AmbienceVolumeOn can later restore these levels.
            m_MainAudioMixer.audioMixer.GetFloat(MAIN_AUDIO_MIXER_VOLUME, out m_SavedMainMixerVolume);
            AmbianceAudioMixer.audioMixer.GetFloat(AMBIENCE_AUDIO_MIXER_VOLUME, out m_SavedAmbienceMixerVolume);
        }

        #endregion

        #region Components Manager

        /// <summary>
        /// Grows the 2D pool by one source on this manager's GameObject. These sources keep default
        /// settings, since only positional sources get a preset.
        /// </summary>
        void AddNew2DAudioSourceComponent()
        {
            AudioSource audioSourceComponent = AddAudioSourceComponent(this.gameObject);

            m_AvailableSources.Enqueue(audioSourceComponent);
        }

        /// <summary>
        /// Every new source, 2D or positional, is created here as a fresh component on the given
        /// object.
        /// </summary>
        AudioSource AddAudioSourceComponent(GameObject parent)
        {
            return parent.AddComponent<AudioSource>();
        }

        #endregion

#region Static Players

        /// <summary>
        /// Main method that allows to play a sound using its soundEnum
        /// </summary>
        /// <param name="e"></param>
        /// <param name="loop"></param>
        public static AudioSource Play(Enum e, bool loop = false, float? pitch = null, float? customVolume = null, float timeToFadeIn = TIME_TO_FADE_IN, float delay = DELAY)
        {
            // Plays as a 2D sound from the pool. The returned source can be handed to Stop or
            // Pause to target this one instance; it is null when nothing was started.
            return Instance._PlayEvent(e.ToString(), loop, pitch, customVolume, timeToFadeIn, delay);
        }

        /// <summary>
        /// Main method that allows to play a sound using its soundEnum
        /// </summary>
        /// <param name="e"></param>
        /// <param name="sourcePos">If sourcePos is not null, the sound will be played from the sourcePos</param>
        /// <param name="loop"></param>
        public static AudioSource Play(Enum e, Transform sourcePos, bool loop = false, float? pitch = null, float? customVolume = null, float timeToFadeIn = TIME_TO_FADE_IN, float delay = DELAY)
        {
            // A null transform is rejected here rather than falling through to the 2D path in
            // _PlayEvent.
            if (sourcePos == null)
            {
                Debug.LogError("[AudioManager] Trying to start a 3D sound on a null transform");
                return null;
            }

            return Instance._PlayEvent(e.ToString(), loop, pitch, customVolume, timeToFadeIn, delay, sourcePos);
        }

#endregion

#region Static Stoppers

        /// <summary>
        /// Stops every running instance of the event, each fading out over timeToFadeOut.
        /// </summary>
        public static void Stop(Enum e, float timeToFadeOut = TIME_TO_FADE_OUT)
        {
            Stop(e.ToString(), timeToFadeOut);
        }

        /// <summary>
        /// Stops only the instance playing on customSource, such as the source returned by Play.
        /// Other instances of the event keep playing.
        /// </summary>
        public static void Stop(Enum e, AudioSource customSource, float timeToFadeOut = TIME_TO_FADE_OUT)
        {
            Instance._StopEvent(e.ToString(), customSource, timeToFadeOut);
        }

        /// <summary>
        /// Fades out every registered sound whose source sits on targetTransform. Those sources go
        /// back to that transform's idle queue.
        /// </summary>
        public static void StopSoundsOnTransform(Transform targetTransform)
        {
            Instance.StopSoundsOnTransform(targetTransform, timeToFadeOut: TIME_TO_FADE_OUT);
        }

        /// <summary>
        /// Stops every event whose table entry has the given type. Unlike SetAudioEnabled it leaves
        /// the type enabled, so new sounds can start at once.
        /// </summary>
        public static void StopSoundsType(SoundType soundType, float timeToFadeOut = TIME_TO_FADE_OUT)
        {
            Instance.StopSoundType(soundType, timeToFadeOut);
        }

        #endregion

#region Static Enablers

        /// <summary>
        /// Enables or Disables the audio
        /// </summary>
        /// <param name="enabled"></param>
        public static void SetAudioEnabled(bool enabled)
        {
            // A call that repeats the current state does nothing.
            if (Instance.m_AudioActive == enabled) return;

            Instance.m_AudioActive = enabled;

            // Disabling stops everything. Enabling only lets later plays through, as nothing
            // stopped here is restarted.
            if (!enabled)
            {
                // Destroy All Sounds on Transforms
                foreach (var _Transform in Instance.m_BeingPlayedTransformSourcesData.Keys)
                {
                    // Positional sounds are stopped first and removed from their event queues, so
                    // the per-event pass below only finds the rest.
                    Instance.StopSoundsOnTransform(_Transform, timeToFadeOut: TIME_TO_FADE_OUT);
                }

                // Destroy All Sounds on Database
                foreach (var _Key in Instance.m_BeingPlayedSourcesData.Keys)
                {
                    // _StopEvent empties each event's queue, and the sources fade out and return
                    // to their pools.
                    Stop(_Key, TIME_TO_FADE_OUT);
                }

                // Clear the Database
                Instance.m_BeingPlayedSourcesData.Clear();
            }
        }

        /// <summary>
        /// While the whole audio is disabled this call is ignored, so the type flag keeps its old
        /// value.
        /// </summary>
        public static void SetAudioEnabled(bool enabled, SoundType soundType)
        {
            // If the whole AudioManager IS DISABLED just ignore SFX and Ambience enabler
            if (!Instance.m_AudioActive) return;

            switch (soundType)
            {
                case SoundType.SoundEffect:
                    if (Instance.m_SoundEffectAudioActive == enabled) return;
                    Instance.m_SoundEffectAudioActive = enabled;
                    break;
                case SoundType.Ambience:
                    if (Instance.m_AmbienceAudioActive == enabled) return;
                    Instance.m_AmbienceAudioActive = enabled;
                    break;
            }

            // If the Audio Type is being disabled then Stop the sound
            if (!enabled)
            {
                // Sounds of that type that are already playing fade out. Enabling again does not
                // bring them back.
                StopSoundsType(soundType, TIME_TO_FADE_OUT);
            }
        }

#endregion

#region Static Mixer Effects

        /// <summary>
        /// Restores the main mixer parameter to the last saved level, undoing VolumeOff.
        /// </summary>
        public static void VolumeOn()
        {
            Instance._SetVolume(Instance.m_SavedMainMixerVolume);
        }

        /// <summary>
        /// Writes -80 without touching the saved level, so a later VolumeOn brings back the
        /// previous setting.
        /// </summary>
        public static void VolumeOff()
        {
            Instance._SetVolume(-80f);
        }

        /// <summary>
        /// Takes a 0 to 1 value and stores the result as the new saved level, so a
        /// VolumeOff/VolumeOn pair returns to it.
        /// </summary>
        public static void SetVolume(float value)
        {
            // Remap is given the 0 to 1 input range and the -80 to 20 output range for the mixer
            // parameter.
            value = value.Remap(0, 1, -80f, 20f);
            Instance._SetVolume(value);
            Instance.m_SavedMainMixerVolume = value;
        }

        /// <summary>
        /// Restores the ambience parameter to the value read in Awake. Nothing else updates that
        /// saved value.
        /// </summary>
        public static void AmbienceVolumeOn()
        {
            Instance.AmbianceAudioMixer.audioMixer.SetFloat(AMBIENCE_AUDIO_MIXER_VOLUME, Instance.m_SavedAmbienceMixerVolume);
        }

        /// <summary>
        /// Silences the ambience group through its mixer parameter. AmbienceVolumeOn undoes it.
        /// </summary>
        public static void AmbienceVolumeOff()
        {
            Instance.AmbianceAudioMixer.audioMixer.SetFloat(AMBIENCE_AUDIO_MIXER_VOLUME, -80f);
        }

#endregion

#region Static Pausers

        /// <summary>
        /// This static function is deprecated use the Pause and Unpause methods instead
        /// </summary>
        /// <param name="pause"></param>
        [Obsolete("This method is deprecated. Consider using the 'AudioPause' or 'AudioUnpause' instead")]
        public static void AudioPaused(bool pause)
        {
            // Behaves as AudioPause or AudioUnpause depending on pause.
            Debug.Log("[AudioManager] Setting pause to " + pause);
            Instance.PauseAllSounds(pause);
        }

        /// <summary>
        /// Pause all the sounds being played
        /// </summary>
        public static void AudioPause()
        {
            Debug.Log("[AudioManager] Setting pause to " + true);
            Instance.PauseAllSounds(true);
        }

        /// <summary>
        /// Unpause all the sounds being played
        /// </summary>
        public static void AudioUnpause()
        {
            Debug.Log("[AudioManager] Setting pause to " + false);
            Instance.PauseAllSounds(false);
        }

        /// <summary>
        /// Pause the given sound
        /// </summary>
        /// <param name="e"></param>
        public static void Pause(Enum e)
        {
            // Ignored while the whole audio is paused, since PauseSound returns early then.
            Instance.PauseSound(e.ToString(), true);
        }

        /// <summary>
        /// Unpause the given sound
        /// </summary>
        /// <param name="e"></param>
        public static void Unpause(Enum e)
        {
            Instance.PauseSound(e.ToString(), false);
        }

        /// <summary>
        /// Pause the given audio source
        /// </summary>
        /// <param name="customSource"></param>
        public static void Pause(AudioSource customSource)
        {
            // Acts on any AudioSource, registered or not, but is ignored during a global pause.
            Instance.PauseSource(customSource, true);
        }

        /// <summary>
        /// Unpause the given audio source
        /// </summary>
        /// <param name="customSource"></param>
        public static void Unpause(AudioSource customSource)
        {
            Instance.PauseSource(customSource, false);
        }

        /// <summary>
        /// Pause all the audio of a certain type
        /// </summary>
        /// <param name="soundType"></param>
        public static void Pause(SoundType soundType)
        {
            // Ignored during a global pause and when the type is already in the requested state.
            Instance.PauseSoundsType(soundType, true);
        }

        /// <summary>
        /// Unpause all the audio of a certain type
        /// </summary>
        /// <param name="soundType"></param>
        public static void Unpause(SoundType soundType)
        {
            Instance.PauseSoundsType(soundType, false);
        }
        
#endregion

#region Static Getters

        /// <summary>
        /// Get if the AudioManager is active or disabled
        /// </summary>
        public static bool IsAudioEnable()
        {
            return Instance.m_AudioActive;
        }

        public static bool IsAudioEnable(SoundType soundType)
        {
            switch (soundType)
            {
                case SoundType.SoundEffect:
                    return Instance.m_SoundEffectAudioActive;
                case SoundType.Ambience:
                    return Instance.m_AmbienceAudioActive;
                default:
                    // Only the two known types have a flag. Any other value throws.
                    throw new ArgumentOutOfRangeException(nameof(soundType), soundType, null);
            }
        }

        /// <summary>
        /// Checks whether the AudioManager is paused
        /// </summary>
        public static bool IsAudioPause()
        {
            return Instance.m_AudioPaused;
        }

        public static bool IsAudioPause(SoundType soundType)
        {
            switch (soundType)
            {
                case SoundType.SoundEffect:
                    return Instance.m_SoundEffectAudioPaused;
                case SoundType.Ambience:
                    return Instance.m_AmbienceAudioPaused;
                default:
                    throw new ArgumentOutOfRangeException(nameof(soundType), soundType, null);
            }
        }

        /// <summary>
        /// True if the audio is being played
        /// </summary>
        public static bool IsPlaying(Enum e)
        {
            string eventName = e.ToString();
            // Looping sounds count as playing until stopped. A key whose queue has been emptied
            // reads as not playing.
            return Instance.m_BeingPlayedSourcesData.ContainsKey(eventName) && Instance.m_BeingPlayedSourcesData[eventName].Count > 0;
        }

        #endregion

#region Base Methods

        public void PlayEvent(string eventName)
        {
            // Passes a fixed pitch of 1, so the event's own Pitch is not used here. Auto-pitch
            // still applies on top of it.
            _PlayEvent(eventName, false, 1.0f, null);
        }

        public void StopEvent(string eventName)
        {
            // Stops all instances of the event with the default fade-out.
            _StopEvent(eventName, TIME_TO_FADE_OUT);
        }

        private void _SetVolume(float value)
        {
            // Writes the exposed main volume parameter directly. Callers decide whether to update
            // the saved level.
            Instance.m_MainAudioMixer.audioMixer.SetFloat(MAIN_AUDIO_MIXER_VOLUME, value);
        }

        /// <summary>
        /// Base method to play an sound
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="loop"></param>
        /// <param name="customSource"></param>
        private AudioSource _PlayEvent(string eventName, bool loop, float? pitch = null, float? customVolume = null, float timeToFadeIn = TIME_TO_FADE_IN, float delay = DELAY, Transform customSource = null)
        {
            // Checks run in this order: global switch, inactive target object, the None name, then
            // CanPlaySound's type and count limits. Each refusal returns null before anything is
            // changed.
            if (!m_AudioActive) return null;

            // activeSelf looks only at the target object's own flag, not at its parents.
            if (customSource != null && !customSource.gameObject.activeSelf)
            {
                Debug.LogWarning("[AudioManager] Trying to start a sound on an inactive GameObject. No sound will be played");
                return null;
            }

            if (eventName == NONE_SOUND_ENUM) { return null; }

            if (!CanPlaySound(eventName)) return null;

            AudioData data = AudioEventFile.GetEvent(eventName);

            List<AudioClip> clips = data.Clips;

            // The legacy single Clip is appended to the Clips list. The Contains check keeps it
            // from being added again on later plays.
            if (data.Clip != null)
            {
                Debug.LogWarning("[AudioManager] Use of the Clip field is deprecated. Consider using the Clips array instead");
                if (!clips.Contains(data.Clip))
                    clips.Add(data.Clip);
            }

            // A custom volume replaces the event's volume. Either one is later scaled by the
            // user's setting in _Play.
            var targetVolume = customVolume != null ? (float)customVolume : data.Volume;

            // An event with no clips starts nothing and returns null.
            if (clips != null && clips.Count > 0)
            {
                // Only 2D plays draw from this pool, because positional plays use the transform's
                // own sources. An empty pool therefore matters only here.
                if (m_AvailableSources.Count == 0 && !customSource)
                {
                    Debug.LogWarning("[AudioManager] Not enough sources available! Consider increasing the number of initial sources with: \"m_InitialSourceCount\"");
                    AddNew2DAudioSourceComponent();
                }

                // The transform's idle queue must exist before CheckAvailableAudioSource reads it.
                if (customSource && !m_BeingPlayedTransformSourcesData.ContainsKey(customSource))
                    m_BeingPlayedTransformSourcesData.Add(customSource, new Queue<AudioSource>());
                
                // The key is created on the first play and kept afterwards, even once its queue is
                // empty.
                if (!m_BeingPlayedSourcesData.ContainsKey(eventName))
                    m_BeingPlayedSourcesData.Add(eventName, new Queue<SoundData>());

                AudioSource source;
          
                // 2D sounds take a pooled source on this object. Positional ones take an idle
                // source on the target or a new one, then get the event's 3D preset every time,
                // since a reused source may still hold another event's preset.
                if (!customSource)
                    source = m_AvailableSources.Dequeue();
                else
                {
                    CheckAudioTransformLinker(customSource);
                    source = CheckAvailableAudioSource(customSource);
                    SetAudioSourcePreset(source, data.Preset3D);
                }

                // A new 2D loop first stops every running instance of the same event, so at most
                // one 2D loop per event plays. The new source was already dequeued and is not
                // affected. Positional loops are not limited this way.
                if(loop && !customSource)
                    _StopEvent(eventName, TIME_TO_FADE_OUT);

                // Event types other than the two known ones leave the group null, which sends the
                // source straight to the listener without a mixer.
                AudioMixerGroup mixerGroup = null;
                switch (data.SoundType)
                {
                    case SoundType.SoundEffect:
                        mixerGroup = m_SoundEffectAudioMixer;
                        break;
                    case SoundType.Ambience:
                        mixerGroup = AmbianceAudioMixer;
                        break;
                }

                // An explicit pitch overrides the event pitch and is also the base value that
                // auto-pitch restarts from.
                var pitchToUse = pitch ?? data.Pitch;

                // Repeated plays within PitchResetDelay seconds raise the pitch by PitchIncrement
                // each time, capped at MaxPitch, and a longer gap resets it. With base 1,
                // increment 0.1, max 1.3 and delay 0.5, plays 0.2 s apart get 1.1, 1.2, 1.3, 1.3.
                // A play after a 0.6 s pause gets 1.0 again.
                if (data.AutoPitchEnabled)
                {
                    if (!m_AutoPitchInfo.ContainsKey(eventName))
                        m_AutoPitchInfo.Add(eventName, new AutoPitchData(pitchToUse, Time.time));

                    var autoPitchData = m_AutoPitchInfo[eventName];
                    if (Time.time - autoPitchData.Timestamp > data.PitchResetDelay)
                        autoPitchData.CurrentPitch = pitchToUse;
                    else
                        autoPitchData.CurrentPitch = Mathf.Min(autoPitchData.CurrentPitch + data.PitchIncrement, data.MaxPitch);
                    autoPitchData.Timestamp = Time.time;
                    pitchToUse = autoPitchData.CurrentPitch;
                    // Writes the modified struct copy back. Without this line the increase would
                    // be lost.
                    m_AutoPitchInfo[eventName] = autoPitchData;
                }

                // The coroutine handle is stored with the source so a later stop can halt it
                // before it finishes on its own.
                var routine = StartCoroutine(_Play(clips, source, eventName, targetVolume, loop, pitchToUse, timeToFadeIn, delay, customSource, mixerGroup));
                m_BeingPlayedSourcesData[eventName].Enqueue(new SoundData(source, routine));
                // The returned source identifies this playback for Stop(Enum, AudioSource) and
                // Pause(AudioSource).
                return source;
            }

            return null;
        }

        /// <summary>
        /// Coroutine to play an AudioSource
        /// </summary>
        /// <param name="clips"></param>
        /// <param name="s"></param>
        /// <param name="eventName"></param>
        /// <param name="customSource"></param>
        IEnumerator _Play(List<AudioClip> clips, AudioSource s, string eventName, float targetVolume, bool loop, float pitch, float timeToFadeIn, float delay, Transform customSource, AudioMixerGroup mixerGroup)
        {
            // wait the delay is there is one
            if (delay > 0)
            {
                // During the delay the source is already reserved and the playback already
                // registered. IsPlaying therefore reports true, and a stop cancels the sound
                // before it starts.
                yield return new WaitForSeconds(delay);
            }

            // The user volume setting is read once, when playback starts. Later setting changes
            // reach this source only through UpdateVolume.
            AudioData data = AudioEventFile.GetEvent(eventName);
            var userVolumeMultiplier = GetUserVolumeMultiplier(data.SoundType);
            // A clip is picked for each play, so a multi-clip event varies between plays.
            s.clip = ChooseRandomClip(clips, eventName);

            // Volume starts at 0 so a fade-in ramps up from silence. Stop before Play restarts a
            // reused source from the start of the new clip.
            s.volume = 0;
            s.pitch = pitch;
            s.loop = loop;
            s.outputAudioMixerGroup = mixerGroup;
            s.Stop();
            s.Play();

            // Fade In -> Obtain clock / timeToFade * Max Volume
            if (timeToFadeIn > 0)
            {
                float clock = 0;
                while (clock < timeToFadeIn)
                {
                    // Linear ramp: with a 0.5 s fade, target volume 0.8 and a user setting of 50,
                    // the volume rises from 0 towards 0.4 and is about 0.2 after 0.25 s.
                    var percentage = clock / timeToFadeIn;
                    s.volume = targetVolume * userVolumeMultiplier * percentage;
                    clock += Time.deltaTime;
                    yield return null;
                }
            }
            // Sets the exact final volume, since the last value written inside the loop is below
            // full.
            s.volume = targetVolume * userVolumeMultiplier;

            // Once the sound has been played remove it from being played
            if (loop) { yield break; }
            // Looping sounds end the coroutine right after the fade-in and stay registered until a
            // stop call. Only one-shots wait here for the clip to end.
            while (s.isPlaying)
            {
                yield return null;
            }
            // Removes this playback's record while keeping the others in order, so IsPlaying,
            // CanPlaySound's count and later stops no longer see it.
            Queue<SoundData> gottenSource = m_BeingPlayedSourcesData[eventName];
            for (int i = 0, count = gottenSource.Count; i < count; i++)
            {
                var playedData = gottenSource.Dequeue();
                if (playedData.Source != s) gottenSource.Enqueue(playedData);
            }

            // Return the Audio Source to the pool
            if (!customSource)
            {
                // This return and the one in _StopSound exclude each other. A stop halts this
                // coroutine first, and a finished coroutine has already removed its record, so
                // each source goes back to a pool once.
                m_AvailableSources.Enqueue(s);
            }
            else
            {
                // Positional sources go back to the idle queue of the object they are attached to.
                m_BeingPlayedTransformSourcesData[s.transform].Enqueue(s);
            }
        }

        /// <summary>
        /// Divides the setting by 100: a MusicVolume of 50 gives 0.5 for ambience, and every other
        /// type uses EffectVolume the same way.
        /// </summary>
        private float GetUserVolumeMultiplier(SoundType type)
        {
            if (type == SoundType.Ambience)
            {
                return DataManager.Instance.SettingData.MusicVolume / 100f;
            }
            return DataManager.Instance.SettingData.EffectVolume / 100f;
        }

        /// <summary>
        /// Stop the audio being played
        /// </summary>
        /// <param name="eventName"></param>
        static void Stop(string eventName, float timeToFadeOut = TIME_TO_FADE_OUT)
        {
            // Takes the event names stored as keys, which is how SetAudioEnabled stops events
            // without an enum value.
            Instance._StopEvent(eventName, timeToFadeOut);
        }

        /// <summary>
        /// Stops all the sounds which audioSource is attached to a certain GameObject
        /// </summary>
        /// <param name="targetTransform">Transform of the Gameobject</param>
        /// <param name="timeToFadeOut">The time that the sound will fade out to stop(In seconds)</param>
        /// <param name="stopForEver">If set to true, prevents the audio to be played again</param>
        private void StopSoundsOnTransform(Transform targetTransform, float timeToFadeOut = TIME_TO_FADE_OUT, bool stopForEver = false)
        {
            // Nothing to do for a null target or when no event has been registered yet.
            if (targetTransform == null) return;
            if (m_BeingPlayedSourcesData.Count == 0) return;

            // Scans every event's queue, since records are grouped by event rather than by
            // transform.
            foreach (var sourceQueue in m_BeingPlayedSourcesData.Values)
            {
                var queueCount = sourceQueue.Count;
                for (var i = 0; i < queueCount; i++)
                {
                    var dequeuedSourceData = sourceQueue.Dequeue();
                    // Compares the transform of the object the source sits on, so only positional
                    // sources on exactly this transform match. 2D sources sit on the manager's own
                    // object.
                    if (dequeuedSourceData.Source.transform == targetTransform)
                    {
                        // Matching records are not re-enqueued, which removes them. The source is
                        // treated as positional, so it returns to its transform's idle queue
                        // unless stopForEver is set.
                        StopSoundData(dequeuedSourceData, true, timeToFadeOut, stopForEver);
                    }
                    else
                    {
                        sourceQueue.Enqueue(dequeuedSourceData);
                    }
                }
            }

        }

        /// <summary>
        /// Stops all the sounds from a certain SoundType
        /// </summary>
        /// <param name="soundType"> The SoundType you want to stop </param>
        /// <param name="timeToFadeOut">The time that the sound will fade out to stop(In seconds)</param>
        private void StopSoundType(SoundType soundType, float timeToFadeOut = TIME_TO_FADE_OUT)
        {
            // Enumerates the event keys only. _StopEvent changes the queues but not the
            // dictionary, so the enumeration stays valid.
            foreach (var keyEventName in m_BeingPlayedSourcesData.Keys)
            {
                // The sound type of each key is looked up in the event table.
                if (HasSameSoundType(keyEventName, soundType))
                {
                    _StopEvent(keyEventName, timeToFadeOut);
                }
            }
        }

        /// <summary>
        /// Stop the audio being played
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="timeToFadeOut"></param>
        private void _StopEvent(string eventName, float timeToFadeOut = TIME_TO_FADE_OUT)
        {
            // Unknown event names are ignored.
            if (m_BeingPlayedSourcesData.ContainsKey(eventName))
            {
                while (m_BeingPlayedSourcesData[eventName].Count > 0)
                {
                    SoundData data = m_BeingPlayedSourcesData[eventName].Dequeue();
                    // A source on this manager's own object is a pooled 2D source and any other is
                    // positional. That decides which pool _StopSound returns it to.
                    StopSoundData(data, data.Source.transform != transform, timeToFadeOut);
                }
            }
        }

        /// <summary>
        /// Stop the audio being played
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="customSource"></param>
        private void _StopEvent(string eventName, AudioSource customSource, float timeToFadeOut)
        {
            // A null source matches nothing, so the call returns before touching the queue.
            if (customSource == null)
                return;

            if (m_BeingPlayedSourcesData.ContainsKey(eventName))
            {
                // Count is captured up front so each record is checked exactly once while kept
                // ones are re-enqueued behind it.
                for (int i = 0, count = m_BeingPlayedSourcesData[eventName].Count; i < count; i++)
                {
                    var dequeuedData = m_BeingPlayedSourcesData[eventName].Dequeue();
                    if (dequeuedData.Source == customSource)
                    {
                        // Same 2D-or-positional pool decision as in the other overload.
                        StopSoundData(dequeuedData, dequeuedData.Source.transform != transform, timeToFadeOut);
                    }
                    else
                    {
                        m_BeingPlayedSourcesData[eventName].Enqueue(dequeuedData);
                    }
                }
            }
        }

        /// <summary>
        /// Halting the _Play coroutine first keeps it from finishing the clip, removing records or
        /// returning the source. After that, _StopSound alone decides where the source goes.
        /// </summary>
        private void StopSoundData(SoundData data, bool customSource, float timeToFadeOut, bool stopForEver = false)
        {
            if (data.Routine != null)
            {
                StopCoroutine(data.Routine);
            }
            // With a fade of 0 the stop coroutine has no yield and completes inside this call.
            StartCoroutine(_StopSound(data.Source, timeToFadeOut, customSource, stopForEver));
        }

        /// <summary>
        /// Coroutine to stop an AudioSource
        /// </summary>
        /// <param name="s"></param>
        IEnumerator _StopSound(AudioSource s, float timeToFadeOut, bool useCustomSource, bool stopForEver)
        {

            //Fade Out -> Obtain clock / timeToFade * Current Volume
            if (timeToFadeOut > 0)
            {
                // Counts down from the fade time. With 0.25 s and a start volume of 0.8, the
                // volume is 0.8 on the first frame and about 0.4 halfway, and the source stops
                // once the clock passes 0.
                float clock = timeToFadeOut;
                float baseVolume = s.volume;

                while (clock > 0)
                {
                    s.volume = baseVolume * clock / timeToFadeOut;
                    clock -= Time.deltaTime;
                    yield return null;
                }
            }
            // Volume is left at 0 on the pooled source, and _Play sets it again on the next use.
            s.volume = 0;
            s.Stop();

            // stopForEver skips the return to any pool. OnDestroyTransform uses it after the
            // transform's idle queue has already been removed.
            if (!stopForEver)
            {
                if (!useCustomSource)
                {
                    //Return the Audio Source to the pool
                    m_AvailableSources.Enqueue(s);
                }
                else
                {
                    //Return the Audio Source to the corresponding transform queue
                    m_BeingPlayedTransformSourcesData[s.transform].Enqueue(s);
                }
            }
        }

        /// <summary>
        /// Pause or unpause all the sounds being played
        /// </summary>
        /// <param name="pause"></param>
        private void PauseAllSounds(bool pause)
        {
            // A call that repeats the current state does nothing.
            if (m_AudioPaused == pause) 
                return;

            m_AudioPaused = pause;
            // Both type flags follow the global one, which also overrides any earlier per-type
            // pause.
            m_SoundEffectAudioPaused = pause;
            m_AmbienceAudioPaused = pause;

            foreach (var queue in m_BeingPlayedSourcesData)
            {
                // forcePause is needed because m_AudioPaused was already set above. PauseSound and
                // PauseSource skip their work during a global pause unless forced.
                PauseSound(queue.Key, pause, true);
            }
        }

        /// <summary>
        /// Pause or unpause the sounds of a certain type
        /// </summary>
        /// <param name="soundType"></param>
        /// <param name="pause"></param>
        private void PauseSoundsType(SoundType soundType, bool pause)
        {
            // If the whole AudioManager is paused, there is no point in changing the individual states
            if (m_AudioPaused) return;

            // Only the flag of the given type changes. The early return skips re-pausing sounds
            // already in that state.
            switch (soundType)
            {
                case SoundType.SoundEffect:
                    if (m_SoundEffectAudioPaused == pause) return;
                    m_SoundEffectAudioPaused = pause;
                    break;
                case SoundType.Ambience:
                    if (m_AmbienceAudioPaused == pause) return;
                    m_AmbienceAudioPaused = pause;
                    break;
            }

            // Applies to running sounds of that type. New ones are refused by CanPlaySound while
            // the flag is set.
            foreach (var keyEventName in m_BeingPlayedSourcesData.Keys)
            {
                if (HasSameSoundType(keyEventName, soundType))
                {
                    PauseSound(keyEventName, pause);
                }
            }
        }

        /// <summary>
        /// Pause or unpause the audio attached to the given eventName
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="pause"></param>
        /// <param name="forcepause"></param>
        private void PauseSound(string eventName, bool pause, bool forcePause = false)
        {
            // Unless the call is forced, a global pause freezes the per-event state.
            if (m_AudioPaused && !forcePause) 
                return;

            if (!m_BeingPlayedSourcesData.ContainsKey(eventName))
                return;

            // Visits each record once and puts it back, so the queue's content and order stay the
            // same.
            for (int i = 0, count = m_BeingPlayedSourcesData[eventName].Count; i < count; i++)
            {
                var dequeuedData = m_BeingPlayedSourcesData[eventName].Dequeue();
                PauseSource(dequeuedData.Source, pause, forcePause);
                m_BeingPlayedSourcesData[eventName].Enqueue(dequeuedData);
            }
        }

        /// <summary>
        /// Pause or unpause the given audioSource
        /// </summary>
        /// <param name="source"></param>
        /// <param name="pause"></param>
        /// <param name="forcepause"></param>
        private void PauseSource(AudioSource source, bool pause, bool forcePause = false)
        {
            if (m_AudioPaused && !forcePause) 
                return;

            // Pause keeps the playback position, and UnPause resumes from it.
            if (pause)
            {
                source.Pause();
            }
            else
            {
                source.UnPause();
            }
        }

        /// <summary>
        /// Checks if the audio can be played
        /// </summary>
        /// <param name="audioEvent"></param>
        private bool CanPlaySound(string audioEvent)
        {
            var data = AudioEventFile.Events[audioEvent];

            // A disabled or paused type refuses new sounds. Other types pass this check.
            switch (data.SoundType)
            {
                case SoundType.SoundEffect:
                    if (!m_SoundEffectAudioActive) return false;
                    if (m_SoundEffectAudioPaused) return false;
                    break;
                case SoundType.Ambience:
                    if (!m_AmbienceAudioActive) return false;
                    if (m_AmbienceAudioPaused) return false;
                    break;
            }

            // MaxSoundCount 0 means no limit on instances.
            if (data.MaxSoundCount == 0)
                return true;

            if (!m_BeingPlayedSourcesData.ContainsKey(audioEvent))
                return true;

            // The limit counts registered instances. With MaxSoundCount 2 and two running, a third
            // play is refused until one finishes or is stopped.
            if (m_BeingPlayedSourcesData[audioEvent].Count == data.MaxSoundCount)
                return false;
            return true;
        }

        /// <summary>
        /// Callback when a Gameobject with audios playing is destroyed
        /// </summary>
        /// <param name="destroyedTransform"></param>
        public void OnDestroyTransform(Transform destroyedTransform)
        {
            // Removing the idle queue first goes with stopForEver below, so stopped sources are
            // not put back into a queue for a transform that is going away.
            if (Instance.m_BeingPlayedTransformSourcesData.ContainsKey(destroyedTransform))
            {
                Instance.m_BeingPlayedTransformSourcesData.Remove(destroyedTransform);
            }

            // A fade of 0 makes each stop complete within this call.
            StopSoundsOnTransform(destroyedTransform, timeToFadeOut: 0, stopForEver: true);
        }

        /// <summary>
        /// Sets the parameters of an AudioSource according to the given preset
        /// </summary>
        /// <param name="source"></param>
        /// <param name="preset"></param>
        private void SetAudioSourcePreset(AudioSource source, GameObject preset)
        {
            // Without a preset, or with a preset that lacks an AudioSource, fixed 3D defaults are
            // applied instead.
            if (preset == null)
            {
                ApplyBasePreset(source);
                return;
            }

            var _PresetSource = preset.GetComponent<AudioSource>();
            if(_PresetSource == null)
            {
                ApplyBasePreset(source);
                Debug.LogWarning("[Sound] No AudioSource found in preset: " + preset);
                return;
            }

            // The preset's own AudioSource settings and distance curves are copied onto the
            // target.
            CopyAudioSource(_PresetSource, source);
        }

        private void ApplyBasePreset(AudioSource source)
        {
            source.mute = false;
            source.bypassEffects = false;
            source.bypassListenerEffects = false;
            source.bypassReverbZones = false;
            source.playOnAwake = false;      // Play On Awake
            source.priority = 128;
            source.panStereo = 0;
            // spatialBlend 1 makes the sound fully 3D. With a Custom rolloff, attenuation follows
            // the source's custom rolloff curve between 0 and PRESET_AUDIO_SOURCE_MAX_DISTANCE.
            source.spatialBlend = 1;     // 2D/3D
            source.reverbZoneMix = 1;
            // Turns off the Doppler pitch shift.
            source.dopplerLevel = 0;
            source.spread = 0;
            source.rolloffMode = AudioRolloffMode.Custom;

            source.minDistance = 0;
            source.maxDistance = PRESET_AUDIO_SOURCE_MAX_DISTANCE;
        }

        /// <summary>
        /// Adds an Audio Transform Linker Component to the given target transform if it doesn't already have one
        /// </summary>
        /// <param name="targetTrans"></param>
        private void CheckAudioTransformLinker(Transform targetTrans)
        {
            // Ensures the target has one linker component, so repeated positional plays on the
            // same object do not add more.
            var _AudioTransformLinkerComponent = targetTrans.GetComponent<AudioTransformLinker>();
            if (!_AudioTransformLinkerComponent)
                targetTrans.gameObject.AddComponent<AudioTransformLinker>();
        }

        /// <summary>
        /// Returns an available audiosource from the queue given a parent transform
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        private AudioSource CheckAvailableAudioSource(Transform parent)
        {
            AudioSource source;
            // Precondition: _PlayEvent has already added the key for parent, otherwise the indexer
            // throws. A new source is attached to the target object itself, so it moves with it
            // and later returns to this idle queue.
            if (m_BeingPlayedTransformSourcesData[parent].Count > 0)
                source = m_BeingPlayedTransformSourcesData[parent].Dequeue();
            else
                source = AddAudioSourceComponent(parent.gameObject);

            return source;
        }

        /// <summary>
        /// Copies an audiosource onto another one
        /// </summary>
        /// <param name="copySource"></param>
        /// <param name="pasteSource"></param>
        /// <returns></returns>
        private AudioSource CopyAudioSource(AudioSource copySource, AudioSource pasteSource)
        {
            // Copies setting by setting. playOnAwake is forced off whatever the preset says.
            pasteSource.mute = copySource.mute;
            pasteSource.bypassEffects = copySource.bypassEffects;
            pasteSource.bypassListenerEffects = copySource.bypassListenerEffects;
            pasteSource.bypassReverbZones = copySource.bypassReverbZones;
            pasteSource.playOnAwake = false;      // Play On Awake
            pasteSource.priority = copySource.priority;
            pasteSource.panStereo = copySource.panStereo;
            pasteSource.spatialBlend = copySource.spatialBlend;      // 2D/3D
            pasteSource.reverbZoneMix = copySource.reverbZoneMix;
            pasteSource.dopplerLevel = copySource.dopplerLevel;
            pasteSource.spread = copySource.spread;
            pasteSource.rolloffMode = copySource.rolloffMode;

            //Distance curves
            pasteSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, copySource.GetCustomCurve(AudioSourceCurveType.CustomRolloff));
            pasteSource.SetCustomCurve(AudioSourceCurveType.ReverbZoneMix, copySource.GetCustomCurve(AudioSourceCurveType.ReverbZoneMix));
            pasteSource.SetCustomCurve(AudioSourceCurveType.SpatialBlend, copySource.GetCustomCurve(AudioSourceCurveType.SpatialBlend));
            pasteSource.SetCustomCurve(AudioSourceCurveType.Spread, copySource.GetCustomCurve(AudioSourceCurveType.Spread));

            //Min and Max Distances
            pasteSource.minDistance = copySource.minDistance;
            pasteSource.maxDistance = copySource.maxDistance;
            // Returns the target that was passed in; SetAudioSourcePreset does not use the return
            // value.
            return pasteSource;
        }

        /// <summary>
        /// Gets a random clip and returns it
        /// </summary>
        /// <param name="clips"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        AudioClip ChooseRandomClip(List<AudioClip> clips, string eventName)
        {
            int indexToUse = 0;
            // A single clip always uses index 0. Otherwise Random.Range with int bounds excludes
            // the upper one, so 3 clips give index 0, 1 or 2.
            if (clips.Count > 1)
            {
                indexToUse = UnityEngine.Random.Range(0, clips.Count);
            }

            AudioClip resultClip = clips[indexToUse];
            // A null entry is only logged; the null clip is still returned and assigned.
            if (resultClip == null)
                Debug.LogError("[Sound] Null AudioClip reference in " + eventName + " clips: Element " + indexToUse);

            return resultClip;
        }

        #endregion

        #region AudioEnum Manager

        /// <summary>
        /// Returns a SoundEnum from its Int
        /// </summary>
        /// <param name="i"></param>
        public static Enum IntToMainEnum(int i)
        {
            if (Instance.m_MainAudioEnumType == null)
            {
                return null;
            }

            // Enum.ToObject does not check that the number is a defined member, so any int gives a
            // value of that type.
            return (Enum)Enum.ToObject(Instance.m_MainAudioEnumType, i);
        }

        /// <summary>
        /// Finds an enum with AudioEnumAttribute, returns null if it's not found
        /// </summary>
        /// 
        public static Type FindAudioEnumType()
        {
            Type foundType;
            // Search order: when the active scene's name contains the given marker, a first named
            // assembly is tried. Then comes Assembly-CSharp, then a third named assembly, and the
            // first type found wins.
            if (SceneManager.GetActiveScene().name.Contains("DEMO_RunnerTemplate"))
            {
                // SingleOrDefault gives null when no loaded assembly has that name and throws when
                // more than one does.
                foundType = FindAudioEnumTypeInAssembly(AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(assembly => assembly.GetName().Name == "MileRia.Templates.Runner"));
                if (foundType != null)
                {
                    return foundType;
                }
            }

            var mainAssebmly = AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(assembly => assembly.GetName().Name == "Assembly-CSharp");

            if (mainAssebmly != null)
            {
                foundType = FindAudioEnumTypeInAssembly(mainAssebmly);
                if (foundType != null)
                {
                    return foundType;
                }
            }

            var demoAssembly = AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(assembly => assembly.GetName().Name == "MileRia.AudioManager.Demo");

            // Returns null when none of the searched assemblies contains a marked type.
            if (demoAssembly == null) return null;

            return FindAudioEnumTypeInAssembly(demoAssembly);
        }

        private static Type FindAudioEnumTypeInAssembly(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                // Returns the first type, in GetTypes order, that carries AudioEnumAttribute
                // directly, since inherit is false. It does not check that the type is an enum.
                if (((MemberInfo)type).GetCustomAttributes(typeof(AudioEnumAttribute), false).Length != 0)
                {
                    return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true if the given eventName has the given soundType
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="soundType"></param>
        private bool HasSameSoundType(string eventName, SoundType soundType)
        {
            var soundEventGetEventIt = AudioEventFile.GetEvent(eventName);
            return soundEventGetEventIt.SoundType == soundType;
        }

        /// <summary>
        /// Returns the SoundType of a given eventName
        /// </summary>
        /// <param name="eventName"></param>
        private SoundType GetSoundType(string eventName)
        {
            var data = AudioEventFile.Events[eventName];
            return data.SoundType;
        }

#endregion

#region Helpers Volume Manager

        /// <summary>
        /// Update the volume of every sound being played right now
        /// </summary>
        public void UpdateVolume()
        {
            // Reapplies the event table volume times the current user setting to every registered
            // source. This replaces any custom volume given at play time.
            foreach (var queue in m_BeingPlayedSourcesData)
            {
                UpdateSound(queue.Key);
            }
        }

        /// <summary>
        /// Update the volume of a given eventName with the current newVolume setted up
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="newVolume"></param>
        public void UpdateVolume(string eventName, float newVolume)
        {
            // Applies newVolume scaled by the user setting. For example, newVolume 0.8 with
            // EffectVolume 50 sets 0.4 on each sound-effect source of the event.
            if (!m_BeingPlayedSourcesData.ContainsKey(eventName)) return;

            var data = AudioEventFile.GetEvent(eventName);
            for (int i = 0, count = m_BeingPlayedSourcesData[eventName].Count; i < count; i++)
            {
                var dequeuedData = m_BeingPlayedSourcesData[eventName].Dequeue();
                if (data.SoundType == SoundType.Ambience)
                {
                    dequeuedData.Source.volume = newVolume * DataManager.Instance.SettingData.MusicVolume / 100f;
                }
                else
                {
                    dequeuedData.Source.volume = newVolume * DataManager.Instance.SettingData.EffectVolume / 100f;
                }
                m_BeingPlayedSourcesData[eventName].Enqueue(dequeuedData);
            }
        }

        /// <summary>
        /// Updates the sound given by eventName
        /// </summary>
        /// <param name="eventName"></param>
        private void UpdateSound(string eventName)
        {
            if (!m_BeingPlayedSourcesData.ContainsKey(eventName))
                return;

            // Count is read once and each record is put back after its volume changes, so the
            // queue itself is unchanged.
            for (int i = 0, count = m_BeingPlayedSourcesData[eventName].Count; i < count; i++)
            {
                AudioData data = AudioEventFile.GetEvent(eventName);
                var dequeuedData = m_BeingPlayedSourcesData[eventName].Dequeue();
                if (data.SoundType == SoundType.Ambience)
                {
                    dequeuedData.Source.volume = data.Volume * DataManager.Instance.SettingData.MusicVolume / 100f;
                }
                else
                {
                    dequeuedData.Source.volume = data.Volume * DataManager.Instance.SettingData.EffectVolume / 100f;
                }
                m_BeingPlayedSourcesData[eventName].Enqueue(dequeuedData);
            }
        }

        /// <summary>
        /// Returns the current sound volume of a given eventName
        /// </summary>
        /// <param name="eventName"></param>
        public float GetVolume(string eventName)
        {
            if (!m_BeingPlayedSourcesData.ContainsKey(eventName) || m_BeingPlayedSourcesData[eventName].Count == 0)
                return 0;

            // Peek returns the oldest registered instance. Other instances of the same event may
            // have other volumes.
            return m_BeingPlayedSourcesData[eventName].Peek().Source.volume;
        }

        #endregion
    }
}
