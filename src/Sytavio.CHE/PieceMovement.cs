/*
 * Forwards selection and release to the piece's BasePieceBehaviour animations. On release, it also
 * tweens the piece to the release position and resets its rotation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class PieceMovement : MonoBehaviour
    {
        [SerializeField] private BasePieceBehaviour m_Piece;

        private void Start()
        {
            // Overwrites the serialized reference with the component on this same object.
            m_Piece = GetComponent<BasePieceBehaviour>();
        }

        public void Select()
        {
            m_Piece.SelectionAnimation();
        }
        
        public void Release(Vector3 releasePosition)
        {
            m_Piece.ReleaseAnimation();

            // Both tweens last 0.25 s, so the move and the rotation reset finish together.
            transform.DOMove(releasePosition, .25f);
            transform.DORotate(Vector3.zero, .25f);
        }

    }
}
