/*
 * Drives one life icon's look from its position among its siblings. On enable, it compares its
 * sibling index with the PatManager PatCounter and shows the slot either as used or as still
 * available. A used slot has an opaque shadow at normal scale, and an available slot has a
 * transparent shadow at three times its size. Break uses DOTween to animate a slot from the
 * available look to the used look.
 */
using Sytavio.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class PatLifeBehaviour : MonoBehaviour
    {
        [Space(6), SerializeField] private Color m_DefaultColor = Color.white;
        [SerializeField] private Color m_UsedColor = Color.white;

        [SerializeField] private Image m_LifeRender;
        [SerializeField] private Image m_LifeRenderShadow;

        [ContextMenu("INITIALIZE")]
        private void OnEnable()
        {
            // With a PatCounter of 2, siblings 0 and 1 show as used and sibling 2 onward show as
            // available.
            int index = transform.GetSiblingIndex();
            if (SingletonMonoBehaviour<PatManager>.Instance.PatCounter > index)
            {
                m_LifeRender.color = m_DefaultColor;
                m_LifeRenderShadow.color = m_UsedColor;
                m_LifeRenderShadow.transform.localScale = Vector3.one;
            }
            else
            {
                m_LifeRender.color = m_DefaultColor;
                Color c = m_UsedColor;
                c.a = 0f;
                m_LifeRenderShadow.color = c;
                m_LifeRenderShadow.transform.localScale = Vector3.one * 3f;
            }
        }

        [ContextMenu("BREAK")]
        public void Break(float delay = 0f)
        {
            m_LifeRender.color = m_DefaultColor;

            Color c = m_UsedColor;
            c.a = 0f;
            m_LifeRenderShadow.color = c;
            m_LifeRenderShadow.transform.localScale = Vector3.one * 3f;

            // The delay d is added to every start time, giving this order: fade from 0.35+d to
            // 1.0+d, shrink from 0.65+d to 1.0+d, then shake from 1.0+d to 1.5+d.
            m_LifeRenderShadow.DOFade(1f, 0.65f).SetDelay(0.35f + delay);
            m_LifeRenderShadow.transform.DOScale(Vector3.one, 0.35f).SetDelay(0.65f + delay);
            m_LifeRender.transform.DOShakePosition(0.5f, 5f).SetDelay(1f + delay);
        }
    }
}
