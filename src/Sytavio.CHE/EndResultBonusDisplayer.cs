/*
 * Shows one strain bonus on the end-of-run result. When the run's temporary flag for this bonus is
 * set, the icon is shown and can be selected; otherwise a hiding circle covers it and it can't be
 * selected. Hovering enlarges the icon and swings in an info panel holding the bonus's localized
 * name and description.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class EndResultBonusDisplayer : MonoBehaviour
    {
        [SerializeField] private StrainBonus m_Bonus;
        
        [SerializeField] private GameObject m_HideCircle;
        [SerializeField] private Transform m_Visual;

        [SerializeField] private Transform m_Info;
        [SerializeField] private TMP_Text m_InfoHeader;
        [SerializeField] private TMP_Text m_InfoDescription;

        /// <summary>
        /// OnEnable writes to this, so Awake takes a Selectable from the same object when none is
        /// assigned.
        /// </summary>
        [SerializeField] private Selectable m_selectable;

        private void Awake()
        {
            if (m_selectable == null)
            {
                m_selectable = GetComponent<Selectable>();
            }
        }

        private void OnEnable()
        {
            // The enum value indexes the flag array directly, so the array order must follow
            // StrainBonus.
            if (StrainManager.Instance.TemporaryBonus[(int) m_Bonus])
            {
                m_Visual.gameObject.SetActive(true);
                m_HideCircle.SetActive(false);
                m_selectable.interactable = true;
            }
            else
            {
                m_Visual.gameObject.SetActive(false);
                m_HideCircle.SetActive(true);
                m_selectable.interactable = false;

            }
            JSONNode node = LocalizationManager.Instance.GetTraduction();
            m_InfoHeader.text = (string) node["bonus"][Library.Instance.StrainInfoBonus[m_Bonus].StrainName];
            // Both texts are looked up under "bonus" by keys from this bonus's library entry; the
            // description also goes through RewriteDescription before display.
            m_InfoDescription.text = LocalizationManager.Instance.RewriteDescription((string) node["bonus"][Library.Instance.StrainInfoBonus[m_Bonus].StrainNameColored]);
        }

        public void OnMouseEnterItem()
        {
            m_Visual.DOKill();
            m_Visual.DOScale(Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutBack);
            m_Info.DOKill();
            // The panel starts tilted 20° and settles to 0° over 0.65 s while growing to full size
            // in 0.25 s. On exit it shrinks to zero, which hides it.
            m_Info.localRotation = Quaternion.Euler(0, 0, 20);
            m_Info.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack);
            m_Info.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
        }

        public void OnMouseExitItem()
        {
            m_Visual.DOKill();
            m_Visual.DOScale(Vector3.one, 0.25f);
            m_Info.DOKill();
            m_Info.DOScale(Vector3.zero, 0.25f);
        }
    }
}
