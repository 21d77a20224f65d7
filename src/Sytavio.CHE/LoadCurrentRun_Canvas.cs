/*
 * Shows a localized loading message while LoadManager loads the save, then switches it to the
 * "loaded" message when OnLoaded fires. Each enable resets the text and calls LoadSave again.
 * Start subscribes once.
 */
using Sytavio.Core;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class LoadCurrentRun_Canvas : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_LoadingText;


        private void Start()
        {
            SingletonMonoBehaviour<LoadManager>.Instance.OnLoaded += Loaded;
        }

        private void OnDestroy()
        {
            // The manager may already be destroyed during teardown, so the unsubscribe is skipped
            // then.
            if (SingletonMonoBehaviour<LoadManager>.Instance)
                SingletonMonoBehaviour<LoadManager>.Instance.OnLoaded -= Loaded;
        }

        private void Loaded()
        {
            m_LoadingText.text = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["utils"]["loaded"];
        }

        private void OnEnable()
        {
            Traduction();
            SingletonMonoBehaviour<LoadManager>.Instance.LoadSave();
        }

        private void Traduction()
        {
            m_LoadingText.text = SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction()["utils"]["loading"];
        }
    }
}
