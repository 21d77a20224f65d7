/*
 * Plays the mechanism-turn and capsule-fall sounds with a random pitch of 1 to 1.1, so repeats
 * sound slightly different.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using Sytavio.CHE;
using UnityEngine;

namespace Sytavio.CHE {
	public class GachaponSoundEffect : MonoBehaviour
	{
		public void PlaySound()
		{
			AudioManager.Play(AudioEvents.TurnMecanism, pitch: UnityEngine.Random.Range(1f, 1.1f));
		}

		public void CapsuleFallSound()
		{
			AudioManager.Play(AudioEvents.GachaponFall, pitch: UnityEngine.Random.Range(1f, 1.1f));
		}
	}
}
