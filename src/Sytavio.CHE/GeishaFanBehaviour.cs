/*
 * Sets the fan sprite's sorting order from the tile above it in the hierarchy. Each row step adds
 * 2 from the tile parent's sibling index, and a white tile adds 1 more.
 */
using Sytavio.Audio;
using Sytavio.CHE;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE 
{
    public class GeishaFanBehaviour : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer m_FanRenderer;
        [SerializeField] private int m_DefaultSortingOrder = 18;

        private void OnEnable()
        {
            StartCoroutine(CO_Initialize());
        }

        IEnumerator CO_Initialize()
        {
            // Each time the object is enabled, this wait of 0.3 seconds passes before the tile is
            // read.
            yield return new WaitForSeconds(0.3f);
            TileBehaviour tile = GetTile();

            Debug.Log(tile.transform.parent.name + " " + tile.transform.parent.GetSiblingIndex());
            int lignIndex = tile.transform.parent.GetSiblingIndex() * 2;

            int depthValue = 0;
            if(tile.TileColor == TileColor.WHITE)
            {
                depthValue = 1;
            }

            // Example: with the default of 18 and the tile's parent at sibling index 3 on a white
            // tile, the order is 18 + 6 + 1 = 25. Rows step by 2, so the white offset never
            // reaches the next row's value.
            m_FanRenderer.sortingOrder = m_DefaultSortingOrder + lignIndex + depthValue;
        }

        private TileBehaviour GetTile()
        {
            return GetComponentInParent<TileBehaviour>();
        }
    }
}
