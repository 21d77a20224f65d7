/*
 * Flickers a stock light on with chained DOTween colour tweens, and snaps it off.
 */
using UnityEngine;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class StockLight : MonoBehaviour
    {
        [SerializeField] private Color m_OffColor = Color.black;
        [SerializeField] private Color m_OnColor = Color.red;

        [SerializeField] private SpriteRenderer m_LightEffect;
        [SerializeField] private SpriteRenderer m_Renderer;

        public void TurnOn()
        {
            // The delays chain the tweens: on over 0–0.2 s, off over 0.2–0.3 s, and back on over
            // 0.3–0.6 s, while the glow fades in over 0.3–0.6 s.
            m_Renderer.DOColor(m_OnColor, 0.2f);
            m_Renderer.DOColor(m_OffColor, 0.1f).SetDelay(0.2f);
            m_Renderer.DOColor(m_OnColor, 0.3f).SetDelay(0.3f);

            m_LightEffect.DOFade(1, 0.3f).SetDelay(0.3f);
        }

        public void TurnOff()
        {
            m_Renderer.color = m_OffColor;
            m_LightEffect.DOFade(0, 0);
        }
    }
}
