/*
 * Makes a button look pressed. On press, the Shadow effect is hidden and the visual moves by the
 * shadow's vertical offset; on release, the shadow returns and the visual goes back to its resting
 * position. That resting position is the override vector when m_OverrideDefaultPosition is set.
 * Otherwise it is read at Start if m_InitializeAtStart is set, and at the end of the first frame
 * if not. Other scripts call RegisterDefaultPosition after moving the button.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class ShadowButton : MonoBehaviour
    {
        [SerializeField] private Transform m_Visual = null;
        [SerializeField] private Shadow m_Shadow = null;

        [SerializeField] private Vector3 m_DefaultPosition = Vector3.zero;
        [SerializeField] private bool m_InitializeAtStart = false;
        [SerializeField] private bool m_OverrideDefaultPosition = false;
        [SerializeField] private Vector3 m_OverrideWantedDefaultPosition = new Vector3(0f, 0f, 0f);
        [SerializeField] private EventTrigger m_Trigger = null;

        private void Start()
        {
            if(m_OverrideDefaultPosition)
            {
                // With the override on, the visual's actual position is never read at Start.
                m_DefaultPosition = m_OverrideWantedDefaultPosition;
            }
            else
            if(m_InitializeAtStart)
            {
                RegisterDefaultPosition();
            }
            else
            {
                StartCoroutine(DelayedRegister());
            }
        }

        public void RegisterDefaultPosition()
        {
            m_DefaultPosition = m_Visual.localPosition;
        }

        private IEnumerator DelayedRegister()
        {
            // Reads the position only after this frame's other updates have run.
            yield return new WaitForEndOfFrame();
            RegisterDefaultPosition();
        }

        public void OnClick()
        {
            // Returns early when the right mouse button was released this frame, leaving the
            // visual unpressed.
            if (Input.GetMouseButtonUp(1)) 
            {
                
                return; 
            }

            m_Shadow.enabled = false;
            // Example: with an effect distance of (1, -1), the visual moves 1 unit down from its
            // resting position. Only the vertical part of the offset is used.
            Vector3 targetPosition = new Vector3(0f, m_Shadow.effectDistance.y, 0f);
            m_Visual.localPosition = m_DefaultPosition + targetPosition;
        }

        public void OnReleaseClick()
        {
            m_Shadow.enabled = true;
            // Returns exactly to the recorded position rather than undoing the offset, so repeated
            // releases never drift.
            m_Visual.localPosition = m_DefaultPosition;
        }
    }
}
