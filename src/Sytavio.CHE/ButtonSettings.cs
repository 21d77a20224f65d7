/*
 * Enable and Disable both go through SetEnabled, which tints the background with one of two
 * colours and shows or hides the pressed visual; either reference may be left unassigned and is
 * then skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    // A tab button of the settings and credits pages: looks pressed while its page is shown.
    public class ButtonSettings : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Image m_Background;

        [SerializeField]
        private Color m_EnabledColor = Color.white;

        /// <summary>
        /// By default a released tab keeps its colour but is drawn at half opacity.
        /// </summary>
        [SerializeField]
        private Color m_DisabledColor = new Color(1f, 1f, 1f, 0.5f);

        [SerializeField]
        private GameObject m_EnabledVisual;

        #endregion

        #region Public Methods

        public void Enable()
        {
            SetEnabled(true);
        }

        public void Disable()
        {
            SetEnabled(false);
        }

        #endregion

        #region Private Methods

        private void SetEnabled(bool isEnabled)
        {
            if (m_Background != null)
            {
                m_Background.color = isEnabled ? m_EnabledColor : m_DisabledColor;
            }
            if (m_EnabledVisual != null)
            {
                // Shown only while enabled, so the pressed visual and the enabled colour switch
                // together.
                m_EnabledVisual.SetActive(isEnabled);
            }
        }

        #endregion
    }
}
