/*
 * Shows a message object and staggers its parts: each part is reset, then animated 0.4 s after the
 * one before it, so three parts start at 0, 0.4 and 0.8 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class TutorialMessage : MonoBehaviour
    {
        [SerializeField] private TutorialMessageApparition[] m_MessageApparition;

        public void Appear()
        {
            gameObject.SetActive(true);

            float delay = 0f;
            foreach (TutorialMessageApparition apparition in m_MessageApparition)
            {
                apparition.Initialize();
                apparition.Appear(delay);
                delay += .4f;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
