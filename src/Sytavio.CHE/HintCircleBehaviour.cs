/*
 * Animates a hint circle between two looks. Select tweens it to the selected color and size.
 * Unselect tweens it back to the default size, with either the default color or the new-gambit
 * color.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class HintCircleBehaviour : MonoBehaviour
    {
        [SerializeField] Image m_Image;
        [SerializeField] RectTransform m_RectTransform;

        [SerializeField] Color m_DefaultColor = Color.black;
        [SerializeField] Vector2 m_DefaultSize = new Vector2(50.0f, 50.0f);

        [SerializeField] Color m_SelectedColor = Color.black;
        [SerializeField] Vector2 m_SelectedSize = new Vector2(75.0f, 75.0f);

        [SerializeField] Color m_NewGambit = Color.black;

        public void Unselect(bool gambitUndiscover)
        {
            // Running color and size tweens are killed first, so a quick switch between Select and
            // Unselect never leaves two tweens on one property. All tweens here last 0.2 s in
            // unscaled time.
            m_Image.DOKill();
            m_RectTransform.DOKill();

            if (gambitUndiscover)
            {
                m_Image.DOColor(m_NewGambit, 0.2f).SetUpdate(true);
            }
            else
            {
                m_Image.DOColor(m_DefaultColor, 0.2f).SetUpdate(true);
            }
            m_RectTransform.DOSizeDelta(m_DefaultSize, 0.2f).SetUpdate(true);
        }

        public void Select()
        {
            m_Image.DOKill();
            m_RectTransform.DOKill();
            m_Image.DOColor(m_SelectedColor, 0.2f).SetUpdate(true);
            m_RectTransform.DOSizeDelta(m_SelectedSize, 0.2f).SetUpdate(true);
        }
    }
}
