/*
 * Shows one strain on the end-of-run result. The icon is visible and can be selected when the
 * run's temporary flag for that strain is set, or at any time when the bypass option is on;
 * otherwise a hiding circle covers it. Hovering enlarges the icon and swings in an info panel with
 * the strain's localized name and description.
 */
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class EndResultStrainsDisplayer : MonoBehaviour
    {
        [SerializeField] private Strain m_Strain;
        
        [SerializeField] private GameObject m_HideCircle;
        [SerializeField] private Transform m_Visual;

        [SerializeField] private Transform m_Info;
        [SerializeField] private TMP_Text m_InfoHeader;
        [SerializeField] private TMP_Text m_InfoDescription;

        [SerializeField] private Selectable m_selectable;
        /// <summary>
        /// When true, the strain is shown as active whatever its flag says.
        /// </summary>
        [SerializeField] private bool m_ByPassStrain;
        
        private void Awake()
        {
            if (m_selectable == null)
            {
                // OnEnable writes to the selectable, so it is taken from this object when it isn't
                // set in the inspector.
                m_selectable = GetComponent<Selectable>();
            }
        }

        private void OnEnable()
        {
            // The Strain value indexes the flag array directly, so both must use the same order.
            if (StrainManager.Instance.TemporaryStrain[(int) m_Strain] || m_ByPassStrain)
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
            m_InfoHeader.text = (string) node["strain"][Library.Instance.StrainInfo[m_Strain].StrainName];
            // Name and description come from the "strain" section, keyed by this strain's library
            // entry; the description is passed through RewriteDescription.
            m_InfoDescription.text = LocalizationManager.Instance.RewriteDescription((string) node["strain"][Library.Instance.StrainInfo[m_Strain].StrainNameColored]);
        }

        public void OnMouseEnterItem()
        {
            m_Visual.DOKill();
            m_Visual.DOScale(Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutBack);
            m_Info.DOKill();
            // A 20° tilt unwinds over 0.65 s while the panel scales up in 0.25 s; on exit it
            // scales to zero, which hides it.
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
