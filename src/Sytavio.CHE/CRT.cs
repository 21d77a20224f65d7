using UnityEngine;

namespace Sytavio.CHE
{
    // The CRT screen filter; the settings slider sets its intensity (the filter itself is drawn by the engine).
    public class CRT : MonoBehaviour
    {
        public float crtIntensity = 1f;
    }
}
