/*
 * Animates one decorative bulb. LightUp flashes the bulb color and glow and then fades both back,
 * LightUpBig leaves the bulb lit while the glow fades, and LightOff only restores the color. Each
 * call first kills running tweens, so the latest call wins. Update spins the glow at 85 degrees
 * per second about -Z.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
  public class LightBulbBehaviour : MonoBehaviour
  {
    [SerializeField] private Image m_BulbBackground = null;
    [SerializeField] private Image m_Bulb = null;
    [SerializeField] private CanvasGroup m_LightGroup = null;

    [SerializeField] private Color m_DisableColor = Color.white;
    [SerializeField] private Color m_EnableColor = Color.white;

    public void LightUp()
    {
      m_Bulb.DOKill();
      m_LightGroup.DOKill();

      m_Bulb.DOColor(m_EnableColor, 0.2f);
      m_LightGroup.DOFade(0.6f, 0.2f);

      // The fade-back starts at 0.4 s, after the 0.2 s rise, so the flash holds for about 0.2 s
      // before dimming.
      m_LightGroup.DOFade(0, 0.5f).SetDelay(0.4f);
      m_Bulb.DOColor(m_DisableColor, 0.5f).SetDelay(0.4f);
    }
    public void LightUpBig()
    {
      m_Bulb.DOKill();
      m_LightGroup.DOKill();

      m_Bulb.DOColor(m_EnableColor, 0.2f);
      m_LightGroup.DOFade(0.6f, 0.2f);

      // The bulb color is not reset here, so it stays at m_EnableColor until LightOff or LightUp.
      m_LightGroup.DOFade(0, 0.5f).SetDelay(0.4f);
    }

    private void Update()
    {
      m_LightGroup.transform.Rotate(Vector3.forward * Time.deltaTime * -85);
    }

    public void LightOff()
    {
      m_Bulb.DOKill();
      m_LightGroup.DOKill();

      // Only the color is animated; the glow's tweens stop wherever they were.
      m_Bulb.DOColor(m_DisableColor, 0.2f);
    }
  }
}
