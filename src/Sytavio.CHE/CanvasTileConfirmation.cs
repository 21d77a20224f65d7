using Sytavio.Core;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    // In TILE_PLACEMENT, asked when the square clicked already holds a special tile (SelectionManager.OnAskForConfirmation,
    // the interface opens it): yes replaces that tile, no lets the player choose another square.
    public class CanvasTileConfirmation : MonoBehaviour
    {
        #region SerializeFields

        [SerializeField] private TMP_Text m_TXT_Question;
        [SerializeField] private TMP_Text m_TXT_Yes;
        [SerializeField] private TMP_Text m_TXT_No;

        #endregion

        private TileBehaviour m_Tile;

        #region Behaviour

        public void Open(TileBehaviour tile)
        {
            m_Tile = tile;
            gameObject.SetActive(true);
        }

        private void OnEnable()
        {
            JSONNode translation = LocalizationManager.Instance.GetTraduction();
            m_TXT_Question.text = (string) translation["shop"]["replace-tile"];
            m_TXT_Yes.text = (string) translation["shop"]["replace-tile-yes"];
            m_TXT_No.text = (string) translation["shop"]["replace-tile-no"];
        }

        #endregion

        #region Buttons

        public void Yes()
        {
            gameObject.SetActive(false);
            SelectionManager.Instance.ReplaceTile(m_Tile);
        }

        public void No()
        {
            gameObject.SetActive(false);
            SelectionManager.Instance.CanPlace = true;
        }

        #endregion
    }
}
