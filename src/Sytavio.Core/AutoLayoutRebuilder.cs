using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.Core
{
    // Layout groups resize a frame late; texts changed by code call this to get their final size at once.
    public class AutoLayoutRebuilder : MonoBehaviour
    {
        #region Public Methods

        public void RebuildLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        #endregion
    }
}
