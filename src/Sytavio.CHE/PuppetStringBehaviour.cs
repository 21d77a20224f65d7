/*
 * Draws a two-point line from a point m_AnchorYPosition world units above the anchor down to the
 * anchor, redrawn every frame while following. StopFollow freezes the line, tweens its colors
 * toward zero alpha and destroys the object.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE 
{
    public class PuppetStringBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform m_StringAnchor;
        [SerializeField] private LineRenderer m_LineRenderer;
        [SerializeField] private float m_AnchorYPosition = 10f;
        [SerializeField] private bool m_Follow = true;


        private void Start()
        {
            // Update writes indices 0 and 1, which relies on this count of 2.
            m_LineRenderer.positionCount = 2;
        }

        public void StopFollow()
        {
            // With m_Follow false, Update returns early and the line keeps its last positions
            // until the object is destroyed 2 seconds later.
            m_Follow = false;
            Color2 newStart = new Color2(m_LineRenderer.startColor, m_LineRenderer.startColor);
            Color2 newEnd = new Color2(m_LineRenderer.startColor, m_LineRenderer.startColor);
            newStart.ca.a = 0f;
            newStart.cb.a = 0f;
            newEnd.ca.a = 0f;
            newEnd.cb.a = 0f;
            m_LineRenderer.DOColor(newStart,newEnd, 0.4f);
            Destroy(gameObject, 2f);
        }

        private void Update()
        {
            if(!m_Follow)
            {
                return;
            }
            // The top point is offset in world space, so it stays straight above the anchor
            // however the anchor is rotated.
            Vector3 position = m_StringAnchor.position +  Vector3.up * m_AnchorYPosition;
            m_LineRenderer.SetPosition(0, position);
            m_LineRenderer.SetPosition(1, m_StringAnchor.position);
        }
    }
}
