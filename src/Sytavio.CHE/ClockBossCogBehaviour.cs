/*
 * Controls one cog of the clock boss. The manager turns it every frame. On Fall it shakes,
 * detaches from its parent, enables its physics body after 0.3 s and destroys itself 3 s later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class ClockBossCogBehaviour : MonoBehaviour
    {
        [SerializeField] private int m_Direction = 1;
        [SerializeField] private float m_Offset = 1;
        private Rigidbody2D m_Rigidbody;

        private void Start()
        {
            m_Rigidbody = GetComponent<Rigidbody2D>();
        }

        public void Rotate(float speed)
        {
            // Degrees per call, not scaled by time: speed 20, direction -1 and offset 1 give -20°
            // each frame.
            transform.Rotate(Vector3.forward * (float) m_Direction * speed * m_Offset);
        }

        public void Fall()
        {
            transform.DOShakePosition(0.3f, 0.05f, 10);

            StartCoroutine(CO_Fall(0.3f));
        }

        private IEnumerator CO_Fall(float f)
        {
            // Detaching before the wait means the boss's movement and destruction no longer carry
            // the cog.
            transform.parent = null;

            yield return new WaitForSeconds(f);

            m_Rigidbody.simulated = true;
            Destroy(gameObject, 3f);
        }
    }
}
