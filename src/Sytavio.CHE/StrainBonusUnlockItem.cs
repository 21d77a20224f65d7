/*
 * Fills one reward row for a strain bonus, using the shared Library and the translation node that
 * the unlock panel passes in, and animates the row in and out. Show and Hide only move transforms,
 * so Initialize supplies all the row's content.
 */
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class StrainBonusUnlockItem : MonoBehaviour
    {
        [SerializeField] private Image m_Icon;
        [SerializeField] private Transform m_Info;
        [SerializeField] private TMP_Text m_StrainTitle;
        [SerializeField] private TMP_Text m_StrainDescription;
        [SerializeField] private Transform m_CircleBackground;

        /// <summary>
        /// The title comes from the StrainName key under "bonus", and the description comes from
        /// the StrainNameColored key run through RewriteDescription.
        /// </summary>
        public void Initialize(StrainBonus strain, JSONNode node)
        {
            StrainInfo info = SingletonMonoBehaviour<Library>.Instance.StrainInfoBonus[strain];

            // Set informations
            m_Icon.sprite = info.Icon;

            m_StrainTitle.text = node["bonus"][info.StrainName];
            m_StrainDescription.text = SingletonMonoBehaviour<LocalizationManager>.Instance.RewriteDescription(node["bonus"][info.StrainNameColored]);
        }

        /// <summary>
        /// Kills running tweens so that a Hide in progress doesn't compete. The row snaps to a 20°
        /// tilt, then swings upright over 0.65 s while scaling to 1, and the circle grows to 1.2.
        /// </summary>
        public void Show()
        {
            m_Info.DOKill();
            AudioManager.Play(AudioEvents.UI_ButtonCollection, pitch: UnityEngine.Random.Range(0.9f, 1.2f));

            m_Info.localRotation = Quaternion.Euler(0f, 0f, 20f);
            m_Info.DOLocalRotate(Vector3.zero, 0.65f)
                .SetEase(Ease.OutBack);
            m_Info.DOScale(Vector3.one, 0.25f)
                .SetEase(Ease.OutBack);
            m_CircleBackground.DOKill();
            m_CircleBackground.DOScale(Vector3.one * 1.2f, 0.25f)
                .SetEase(Ease.OutBack);
        }

        public void Hide()
        {
            m_Info.DOKill();
            m_Info.DOScale(Vector3.zero, 0.25f);
            m_CircleBackground.DOKill();
            m_CircleBackground.DOScale(Vector3.one, 0.25f)
                .SetEase(Ease.InBack);
        }
    }
}
