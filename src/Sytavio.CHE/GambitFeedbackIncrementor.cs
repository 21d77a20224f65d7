/*
 * Lets other code trigger gambit increment feedback: the increment sound, which can be delayed,
 * and floating text through the assigned spawner.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using Sytavio.Widgets;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitFeedbackIncrementor : MonoBehaviour
    {
        [SerializeField] private FloatingTextSpawner m_TextSpawner;
        public void IncrementSound(float delay = 0)
        {
            AudioManager.Play(AudioEvents.GambitIncrement, delay: delay);
        }
        public void Spawn(string text)
        {
            m_TextSpawner.Spawn(text);
        }
    }
}
