/*
 * Plays the button-collection sound with a random value between 0.8 and 1.2, then starts the
 * assigned particle system.
 */
using System;
using UnityEngine;
using Sytavio.Audio;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class PlayParticle : MonoBehaviour
    {
        [SerializeField] private ParticleSystem m_Particle;

        public void PlayParticleEffect()
        {
            AudioManager.Play(AudioEvents.UI_ButtonCollection, false, UnityEngine.Random.Range(0.8f, 1.2f), null, 0f, 0f);
            m_Particle.Play();
        }
    }
}
