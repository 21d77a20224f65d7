/*
 * Fades each sprite in the serialized list in over 0.4 seconds or out over 0.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace Sytavio.CHE 
{
    public class EyeEffect : MonoBehaviour
    {
        [SerializeField] SpriteRenderer[] m_Renderers;

        public void ShowEyes()
        {
            foreach(SpriteRenderer renderer in m_Renderers)
            {
                // Killing the running tweens first stops a half-finished fade in the other
                // direction from fighting this one.
                renderer.DOKill();
                renderer.DOFade(1f, 0.4f);
            }
        }

        public void HideEyes()
        {
            foreach (SpriteRenderer renderer in m_Renderers)
            {
                renderer.DOKill();
                renderer.DOFade(0f, 0.2f);
            }
        }

    }
}
