using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    // On the UI visual of a tile: the parts the shop choice animates.
    public class TileUIReferences : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Transform m_Halo;

        [SerializeField]
        private Image m_Highlight;

        #endregion

        #region Properties

        public Transform Halo => m_Halo;
        public Image Highlight => m_Highlight;

        #endregion
    }
}
