/*
 * Describes how one sound or music track is played, with a serializable string-keyed dictionary of
 * these entries and an empty marker attribute. The two constructors differ only in clip, clips,
 * volume and 3D preset. All other fields get the same defaults in both.
 */
using System;
using System.Collections.Generic;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.Module.Audio
{
    [Serializable]
    public struct AudioData
    {
        // +----------- FIELDS --------------+

        public AudioClip            Clip;           //SFX Manager
        public List<AudioClip>      Clips;          //Music Track
        /// <summary>
        /// Range only limits the Inspector slider; the second constructor stores whatever volume it
        /// is given.
        /// </summary>
        [Range(0f, 1f)] public float
                                    Volume;
        public GameObject           Preset3D;
        
        public SoundType            SoundType;
        public int                  MaxSoundCount;

        /// <summary>
        /// Both constructors start auto-pitch off, with pitch 1, increment 1, reset delay 2 and
        /// maximum 3.
        /// </summary>
        public bool                 AutoPitchEnabled;
        public float                Pitch;
        public float                PitchIncrement;
        public float                PitchResetDelay;
        public float                MaxPitch;
        
        // +-------------- END --------------+
    
        // +--------- CONSTRUCTOR -----------+
        
        public AudioData(AudioClip clip, List<AudioClip> clips = null)
        {
            // A struct constructor has to assign every field, which is why both constructors list
            // all of them.
            Clip                    = clip;
            Clips                   = clips;
            Volume                  = 1;
            Preset3D                = null;
            
            SoundType               = SoundType.SoundEffect;
            MaxSoundCount           = 0; //0 == infinity
            
            AutoPitchEnabled        = false;
            Pitch                   = 1;
            PitchIncrement          = 1;
            PitchResetDelay         = 2;
            MaxPitch                = 3;
        }
        
        public AudioData(List<AudioClip> clips, float volume, GameObject preset3D)
        {
            // With no single clip, this entry relies on the Clips list.
            Clip                    = null;
            Clips                   = clips;
            Volume                  = volume;
            Preset3D                = preset3D;

            SoundType               = SoundType.SoundEffect;
            MaxSoundCount           = 0; //0 == infinity
            
            AutoPitchEnabled        = false;
            Pitch                   = 1;
            PitchIncrement          = 1;
            PitchResetDelay         = 2;
            MaxPitch                = 3;
        }
        
        // +-------------- END --------------+
    }

    /// <summary>
    /// A concrete, non-generic subclass gives Unity a type it can serialize, which a generic type
    /// alone does not.
    /// </summary>
    [Serializable]
    public class StringAudioDataDictionary : SerializableDictionary<string, AudioData> {}
    
    /// <summary>
    /// Holds no data; any meaning comes from code that looks for this attribute.
    /// </summary>
    public class AudioEnumAttribute : System.Attribute { }
}
