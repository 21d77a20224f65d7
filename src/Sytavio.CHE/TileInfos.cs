/*
 * Info panel for a board tile. Start fills the title and description from the tile section of the
 * translation tree, using keys set in the inspector, and re-runs Traduction on each language
 * change. Show spins and scales the container in. The panel has no price, so GetPrice returns an
 * empty string.
 */
using Sytavio.Core;
using TMPro;
using UnityEngine;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class TileInfos : BaseInfos
    {
        [SerializeField]
        private TMP_Text m_TextTitle;
        [SerializeField]
        private TMP_Text m_TextDescription;

        [SerializeField]
        private string m_HeaderString;
        [SerializeField]
        private string m_DescriptionString;

        #region BaseMethods
        private void Start()
        {
            Traduction();
            LocalizationManager.Instance.OnChangeLanguage += Traduction;
        }

        private void OnDestroy()
        {
            if (LocalizationManager.Instance)
            {
                LocalizationManager.Instance.OnChangeLanguage -= Traduction;
            }
        }
        #endregion

        #region AbstractMethods

        protected override void Traduction()
        {
            JSONNode node = LocalizationManager.Instance.GetTraduction();

            m_TextTitle.text = node["tile"][m_HeaderString];
            m_TextDescription.text = node["tile"][m_DescriptionString];
            // The description is stored raw, then replaced by its RewriteDescription form.
            m_TextDescription.text = LocalizationManager.Instance.RewriteDescription(m_TextDescription.text);
        }

        protected override string GetPrice()
        {
            return "";
        }

        public override void Show()
        {
            if (m_IsShowing)
            {
                return;
            }
            m_IsShowing = true;
            // Stops any tween still running on the container, so the new rotation and scale start
            // from the snapped values.
            m_Container.DOKill();
            // Starts tilted 15 degrees about Z, then rotates upright over 0.65 s while it scales
            // to full size over 0.25 s.
            m_Container.localRotation = Quaternion.Euler(0, 0, 15);
            m_Container.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutExpo);
            m_Container.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutExpo);
        }
        #endregion
    }
}
