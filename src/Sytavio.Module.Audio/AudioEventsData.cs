/*
 * Stores named audio events as a serialized string-to-AudioData dictionary asset. Looking up an
 * unknown name logs an error and returns an AudioData built from two nulls instead of throwing.
 */
using UnityEngine;
using Sytavio.Core;

namespace Sytavio.Module.Audio
{
	public class AudioEventsData : ScriptableObject
	{
		[SerializeField] StringAudioDataDictionary m_Events = SerializableDictionary<string, AudioData>.New<StringAudioDataDictionary>();

		public StringAudioDataDictionary Events => m_Events;

		public AudioData GetEvent( string eventName )
		{
			if ( !m_Events.ContainsKey( eventName ) )
			{
				Debug.LogError( "[AudioEvents] Trying to get an unknown audio event with name " + eventName );
				return new AudioData( null, null );
			}

			return m_Events[eventName];
		}
	}
}
