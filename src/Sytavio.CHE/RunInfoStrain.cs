/*
 * Shows one strain's selection, lock state and localized text in a run-info panel. OnEnable reads
 * the selection flag from StrainManager's TemporaryStrain array and the lock state from Library.
 * It then fetches the strain's localization keys and has Translate fill the name and description
 * from the current translation node. Show and Hide animate the info bubble and the button scale
 * with DOTween tweens that are set to ignore Time.timeScale, so they still play while the game is
 * paused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;
using Sytavio.Audio;
using Sytavio.Core;

namespace Sytavio.CHE
{
    /// <summary>
    /// 
    /// Script used to display strain informations 
    /// 
    /// </summary>
    public class RunInfoStrain : MonoBehaviour
    {
        /// <summary>
        /// 
        /// UI 
        /// 
        /// </summary>
        /// 
        [SerializeField] string m_StrainNameString;
        [SerializeField] string m_StrainDescriptionString;
        /// <summary>
        /// OnEnable never overwrites this key, so it must be set in the Inspector. Translate reads
        /// it under "strain" only when the strain is locked.
        /// </summary>
        [SerializeField] string m_StrainToWinToUnlock;
        [SerializeField] Strain m_Strain;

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

        void OnEnable()
        {
            // The enum value is used as an array index, so TemporaryStrain needs an entry for
            // every Strain value or this line throws.
            if (StrainManager.Instance.TemporaryStrain[(int)m_Strain])
            {
                m_ButtonImage.sprite = m_ButtonActive;
                m_Check.SetActive(true);
            }
            else
            {
                m_ButtonImage.sprite = m_ButtonUnActive;
                m_Check.SetActive(false);
            }

            // This must be set before Translate below, which uses it to pick the locked or the
            // unlocked description.
            m_IsLocked = Library.Instance.IsStrainLocked(m_Strain);

            m_Lock.SetActive(m_IsLocked);

            // The keys are re-read on every enable, replacing any Inspector values, and must be in
            // place before Translate runs.
            m_StrainNameString = Library.Instance.StrainInfo[m_Strain].StrainName;
            m_StrainDescriptionString = Library.Instance.StrainInfo[m_Strain].StrainNameColored;

            Translate(LocalizationManager.Instance.GetTraduction());
        }

        public void Show()
        {
            // Killing running tweens first keeps a Hide that is still in progress from fighting
            // the new scale and rotation.
            m_ButtonImage.DOKill();
            m_ButtonImage.transform.DOKill();
            m_Info.DOKill();

            //show bubble
            m_Info.localRotation = Quaternion.Euler(0, 0, 10);
            // The bubble starts tilted 10 degrees and swings upright over 0.65 s with an
            // overshoot. Meanwhile it grows to full size in 0.25 s and the button grows to 1.1
            // times.
            m_Info.DOLocalRotate(Vector3.zero, 0.65f, RotateMode.Fast).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
            m_Info.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
            m_ButtonImage.transform.DOScale(Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
        }

        void Translate(JSONNode node)
        {
            m_StrainName.text = node["strain"][m_StrainNameString];
            if (m_IsLocked)
            {
                string unlockStat = node["strain"][m_StrainToWinToUnlock];

                string lockedText = node["strain"]["locked"];
                // Every "&" in the locked template is replaced by the unlock requirement inside a
                // TextMeshPro color tag. For example, "Win & runs" with requirement "3" becomes
                // "Win <color=...>3</color> runs".
                lockedText = lockedText.Replace("&", "<color=#BC3B4A>" + unlockStat + "</color>");

                m_StrainDescription.text = lockedText;
            }
            else
            {
                m_StrainDescription.text = LocalizationManager.Instance.RewriteDescription(node["strain"][m_StrainDescriptionString]);
            }
        }

        public void Hide()
        {
            m_Image.DOKill();
            m_ButtonImage.transform.DOKill();

            // This reverses Show: over 0.25 s the bubble shrinks to zero and the button returns to
            // normal scale.
            m_Info.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);
            m_ButtonImage.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);
        }
    }
}
