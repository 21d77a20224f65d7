/*
 * Plays a punch-scale tween and a particle burst on the first 2D collision after the component is
 * enabled, then ignores every later collision until OnEnable sets the flag again.
 */
using UnityEngine;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class BumperBehaviour : MonoBehaviour
    {
        [SerializeField] private bool m_CanBump = true;
        [SerializeField] private Transform m_VisualTransform;
        [SerializeField] private ParticleSystem m_PS;

        private void OnEnable()
        {
            m_CanBump = true;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (m_CanBump == false)
            {
                return;
            }


            m_CanBump = false;
            // Killing any running tween first lets the reset to 0.7 stick, so each punch starts
            // from the same scale.
            m_VisualTransform.DOKill();
            m_VisualTransform.localScale = Vector3.one * .7f;
            m_VisualTransform.DOPunchScale(Vector3.one * .75f, .25f, 10, 1);

            m_PS.Play();
        }
    }
}
