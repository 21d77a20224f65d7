/*
 * When triggered, plays the big-button sound at a random pitch between 0.9 and 1.2, then opens the
 * inspector-set URL through Application.OpenURL.
 */
namespace Sytavio.CHE
{
    using Sytavio.Audio;
    using Sytavio.Module.Audio;
    using UnityEngine;

    public class LinkOpener : MonoBehaviour 
    {
        [SerializeField] private string URL = "";

        public void OpenURL()
        {
            AudioManager.Play(AudioEvents.BigButton, false, pitch: Random.Range(.9f, 1.2f));
            Application.OpenURL(URL);
        }
    }
}
