/*
 * Each frame, draws a debug line from the piece to its starting tile and toggles two marker
 * objects that mirror the piece's find-another-tile and in-stock flags.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class DebugPiece : MonoBehaviour
    {
        [SerializeField] private LineRenderer m_LineRenderer = default;
        [SerializeField] private BasePieceBehaviour m_Piece = default;
        [SerializeField] private GameObject m_ShouldFindAnotherTile = default;
        [SerializeField] private GameObject m_IsInStock = default;

        void Start()
        {
            // Replaces any piece assigned in the inspector with the one on this same GameObject.
            m_Piece = GetComponent<BasePieceBehaviour>();
            m_LineRenderer.positionCount = 2;
        }

        void Update()
        {
            // The line is only updated while a starting tile exists; otherwise it keeps its last
            // endpoints.
            if (m_Piece.StartingTile){
                m_LineRenderer.SetPosition(0, transform.position);
                m_LineRenderer.SetPosition(1, m_Piece.StartingTile.transform.position);
            }

            m_ShouldFindAnotherTile.SetActive(m_Piece.ShouldFindItsOwnStartingPiece);
            m_IsInStock.SetActive(m_Piece.InStock);
        }
    }
}
