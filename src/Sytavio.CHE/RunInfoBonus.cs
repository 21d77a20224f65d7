/*
 * Shows one strain bonus entry and its info popup. On enable it sets the button sprite and check
 * mark from StrainManager.TemporaryBonus, asks Library whether the bonus is locked, and takes the
 * name and description keys from Library. It then translates them, writing either the bonus
 * description or a locked message that names the unlock requirement. Show and Hide animate the
 * info panel and button scale with tweens set to ignore Time.timeScale, so they still play when
 * time is scaled to zero.
 */
using Sytavio.Core;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class RunInfoBonus : MonoBehaviour
    {
        /// <summary>
        /// The serialized values of this and the description key are replaced from Library on every
        /// enable.
        /// </summary>
        [SerializeField] string m_StrainNameString;
        [SerializeField] string m_StrainDescriptionString;
        /// <summary>
        /// Translation key for the unlock requirement. Unlike the name and description keys, it is
        /// never overwritten.
        /// </summary>
        [SerializeField] string m_StrainToWinToUnlock;
        [SerializeField] StrainBonus m_Strain;

        [SerializeField] Image m_Image;
        [SerializeField] Image m_ButtonImage;

        [SerializeField] Transform m_Info;
        [SerializeField] TMP_Text m_StrainName;
        [SerializeField] TMP_Text m_StrainDescription;
        [SerializeField] Sprite m_ButtonActive;
        [SerializeField] Sprite m_ButtonUnActive;
        [SerializeField] GameObject m_Check;
        [SerializeField] GameObject m_Lock;
        [SerializeField] bool m_IsLocked;

        private void OnEnable()
        {
            // The temporary bonus table is indexed by the enum's integer value.
            if (SingletonMonoBehaviour<StrainManager>.Instance.TemporaryBonus[(int)m_Strain])
            {
                m_ButtonImage.sprite = m_ButtonActive;
                m_Check.SetActive(true);
            }
            else
            {
                m_ButtonImage.sprite = m_ButtonUnActive;
                m_Check.SetActive(false);
            }

            m_IsLocked = SingletonMonoBehaviour<Library>.Instance.IsStrainBonusLocked(m_Strain);
            m_Lock.SetActive(m_IsLocked);


            m_StrainNameString = SingletonMonoBehaviour<Library>.Instance.StrainInfoBonus[m_Strain].StrainName;
            m_StrainDescriptionString = SingletonMonoBehaviour<Library>.Instance.StrainInfoBonus[m_Strain].StrainNameColored;

            // Translate runs after m_IsLocked is set because it picks the locked or unlocked
            // description from that flag.
            Translate(SingletonMonoBehaviour<LocalizationManager>.Instance.GetTraduction());
        }

        public void Show()
        {

            m_ButtonImage.DOKill();
            m_ButtonImage.transform.DOKill();
            m_Info.DOKill();
            // The panel starts tilted 10 degrees and rotates back to zero over 0.65 s while
            // scaling up over 0.25 s.
            m_Info.localRotation = Quaternion.Euler(0, 0, 10);

            m_Info.DOLocalRotate(Vector3.zero, 0.65f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
            m_Info.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);

            m_ButtonImage.transform.DOScale(Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
        }

        void Translate(JSONNode _Node)
        {
            m_StrainName.text = (string)_Node["bonus"][m_StrainNameString];

            if (m_IsLocked)
            {
                string l_LockMessage = (string)_Node["bonus"][m_StrainToWinToUnlock];
                string l_Message = (string)_Node["bonus"]["locked"];
                // The "&" placeholder in the locked message is replaced by the unlock requirement,
                // wrapped in a colour tag.
                l_Message = l_Message.Replace("&", "<color=#BC3B4A>" + l_LockMessage + "</color>");
                m_StrainDescription.text = l_Message;
            }
            else
            {
                m_StrainDescription.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription((string)_Node["bonus"][m_StrainDescriptionString]);
            }
        }

        /// <summary>
        /// Shrinks the info panel to zero and returns the button from 1.1 to normal scale,
        /// reversing Show.
        /// </summary>
        public void Hide()
        {
            m_Image.DOKill();
            m_ButtonImage.transform.DOKill();
            m_Info.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);

            m_ButtonImage.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);
        }
    }
}
