/*
 * Moves an eye pupil: while FollowMouse is on, it shifts from its start local position toward the
 * mouse, up to m_Radius; when off, it returns to the start each frame.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class ClockEyeBehaviour : MonoBehaviour
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private bool m_FollowMouse;
        private Vector3 m_InitialPosition;

        public bool FollowMouse { get => m_FollowMouse; set => m_FollowMouse = value; }

        private void Start()
        {
            m_InitialPosition = transform.localPosition;
        }

        private void Update()
        {
            if(!FollowMouse)
            {
                transform.localPosition = m_InitialPosition;
                return;
            }
            
            Vector3 _pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _pos.z = transform.position.z + 10;
            // The offset is measured from the parent's world position. Its z part, from the line
            // above, also counts toward the length.
            Vector3 _newPos = _pos - transform.parent.position;

            // An offset of length 2 with radius 0.5 keeps its direction but is cut to length 0.5.
            if(_newPos.magnitude > m_Radius)
            {
                _newPos = _newPos.normalized * m_Radius;
            }

            transform.localPosition = m_InitialPosition + (_newPos);
        }
    }
}
