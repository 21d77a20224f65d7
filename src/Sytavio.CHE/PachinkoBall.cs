/*
 * Plays the pop sound, with a random factor between 0.8 and 1.2, whenever the ball collides with
 * an object tagged Bumper; any other collision is ignored.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PachinkoBall : MonoBehaviour
    {
        private void OnCollisionEnter2D(Collision2D col)
        {
            if (!col.transform.CompareTag("Bumper"))
                return;

            AudioManager.Play(AudioEvents.Pop, false, UnityEngine.Random.Range(0.8f, 1.2f));
        }
    }
}
