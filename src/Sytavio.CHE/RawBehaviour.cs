/*
 * Initialize sets the row's Z to the given depth, then shows the first m_VisibleTile tiles and
 * hides the rest. Each shown tile appears after delay plus its index times m_DelayBetweenTiles;
 * for example, delay 0.2 with the default 0.05 spacing makes tile 3 appear at 0.35. ShowNextColumn
 * then reveals one more tile at a time, with no delay, until the list runs out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// A row of the board: its tiles, of which the first VisibleTile are shown, appearing one after the other.
    /// </summary>
    public class RawBehaviour : MonoBehaviour
    {
        #region SerializeFields

        [SerializeField] private List<GameObject> m_TileVisuals = new List<GameObject>();
        [SerializeField] private int m_VisibleTile = 5;
        [SerializeField] private float m_DelayBetweenTiles = 0.05f;

        #endregion

        #region Properties

        public List<GameObject> TileVisuals => m_TileVisuals;

        public int VisibleTile
        {
            get => m_VisibleTile;
            set => m_VisibleTile = value;
        }

        #endregion

        #region Methods

        public void Initialize(int lineIndex, float delay, float depth, bool instant = false)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, depth);

            for (int i = 0; i < m_TileVisuals.Count; i++)
            {
                m_TileVisuals[i].SetActive(i < m_VisibleTile);
                if (i < m_VisibleTile)
                {
                    m_TileVisuals[i].GetComponent<TileVisual>().Appear(delay + i * m_DelayBetweenTiles, instant);
                }
            }
        }

        public void ShowNextColumn()
        {
            // Once every tile is shown, further calls do nothing, so this method never pushes
            // VisibleTile past the tile count.
            if (m_VisibleTile >= m_TileVisuals.Count)
            {
                return;
            }

            m_TileVisuals[m_VisibleTile].SetActive(true);
            m_TileVisuals[m_VisibleTile].GetComponent<TileVisual>().Appear(0f);
            m_VisibleTile++;
        }

        #endregion
    }
}
