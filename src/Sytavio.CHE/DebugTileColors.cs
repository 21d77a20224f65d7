/*
 * Each frame, toggles three debug markers showing whether the tile has a registered piece, any
 * piece component in its children, and a starting piece.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class DebugTileColors : MonoBehaviour
    {
        [SerializeField] private TileBehaviour m_Tile = default;
        [SerializeField] private GameObject m_HasPiece = default;
        [SerializeField] private GameObject m_HasPieceInChildren = default;
        [SerializeField] private GameObject m_IsStartingTile = default;

        void Update()
        {
            m_HasPiece.SetActive(m_Tile.Piece != null);
            // Searches the tile's child hierarchy separately from the Piece field, so this marker
            // and the first one can differ.
            m_HasPieceInChildren.SetActive(m_Tile.GetComponentInChildren<BasePieceBehaviour>() != null);
            m_IsStartingTile.SetActive(m_Tile.StartingPiece != null);
        }
    }
}
