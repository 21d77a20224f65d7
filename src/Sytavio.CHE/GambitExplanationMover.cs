/*
 * Moves an explanation panel between above and below its anchor according to the parent's world
 * height. When the parent drops below m_Y_ThresholdValue, the panel pivots from its bottom and
 * moves to the down position; when the parent rises back above, the panel returns. m_Up records
 * the current side, so the pivot and position are only rewritten when the threshold is crossed.
 */
using UnityEngine;

namespace Sytavio.CHE
{
    public class GambitExplanationMover : MonoBehaviour
    {
        [SerializeField] private float m_Y_UpLocalPosition = 0.62f;
        [SerializeField] private float m_Y_DownLocalPosition = 0.13f;
        [SerializeField] private float m_X_LocalPosition = -2.42f;
        [SerializeField] private float m_Y_ThresholdValue = -0.5f;
        [SerializeField] private Transform m_Parent;
        [SerializeField] private RectTransform m_RectTransform;
        private bool m_Up = true;
        private void Update()
        {
            // A height exactly equal to the threshold matches neither branch, so the panel keeps
            // its current side.
            if (m_Parent.transform.position.y < m_Y_ThresholdValue && m_Up == true)
            {
                m_Up = false;
                m_RectTransform.pivot = new Vector2(0.5f, 0f);
                m_RectTransform.transform.localPosition = new Vector3(m_X_LocalPosition, m_Y_DownLocalPosition, 0);
                return;
            }
            else if (m_Parent.transform.position.y > m_Y_ThresholdValue && m_Up == false)
            {
                m_Up = true;
                m_RectTransform.pivot = new Vector2(0.5f, 1f);
                m_RectTransform.transform.localPosition = new Vector3(m_X_LocalPosition, m_Y_UpLocalPosition, 0);
            }
        }
    }

}
