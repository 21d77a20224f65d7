/*
 * Plays the win particles when the game state becomes WIN, except when the previous state was
 * PAUSE or RUN_INFO, so coming back from those screens into WIN does not play them.
 */
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public class WinParticles : MonoBehaviour
    {
        [SerializeField] private ParticleSystem m_ParticlesWin;

        private void Start()
        {
            GameManager.Instance.onStateChanged += PlayParticles;
        }

        private void OnDestroy()
        {
            if (GameManager.Instance)
                GameManager.Instance.onStateChanged -= PlayParticles;
        }



        private void PlayParticles(State state)
        {
            if (GameManager.Instance.PreviousState == State.PAUSE)
                return;
            if (GameManager.Instance.PreviousState == State.RUN_INFO)
                return;

            if (state == State.WIN)
                m_ParticlesWin.Play();
        }
    }
}
