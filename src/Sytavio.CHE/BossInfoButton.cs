/*
 * Drives one entry in the boss list: a button whose visual slides between three local offsets (not
 * selected, hovered, selected) and whose label shows either the boss's name or a localized
 * placeholder until that boss has been seen. Initialize sets the starting state without animation.
 * MouseEnter and MouseExit tween only while the entry is unselected. Click selects this entry and
 * hands its sibling index to the screen, which then calls Click back on it and Disable on every
 * other entry, so the sibling index has to match the button's slot in the screen's array.
 */
using System;
using Sytavio.Audio;
using Sytavio.Core;
using Sytavio.Module.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Sytavio.CHE
{
    public class BossInfoButton : MonoBehaviour
    {
        /// <summary>
        /// Boss shown by this entry; any value outside the eight handled cases makes UpdateName
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        [SerializeField] private Boss m_Boss;
        [SerializeField] private TMP_Text m_TXT_BossName;
        [SerializeField] private ButtonSettings m_SettingButton;

        [SerializeField] private Transform m_Visual;
        /// <summary>
        /// The unselected visual sits 20 units left of the selected position, and hovering moves it
        /// halfway back, to -10.
        /// </summary>
        [SerializeField] private Vector3 m_DefaultNotSelected = new Vector3(-20, 0, 0);
        [SerializeField] private Vector3 m_MouseNotSelected = new Vector3(-10, 0, 0);
        [SerializeField] private Vector3 m_DefaultSelected = new Vector3(0, 0, 0);
        
        /// <summary>
        /// Gates both the hover tweens and Click; it is set by Initialize, Click and Disable.
        /// </summary>
        [SerializeField] private bool m_Selected;

        [SerializeField] private BossInfoScreen m_BossInfoScreen;

        public void Initialize(JSONNode node, bool isFirst = false)
        {
            // Stops any running slide so an old tween doesn't overwrite the position set below.
            m_Visual.DOKill();
            // The screen passes true only for its first entry, so that entry starts selected and
            // every other entry starts pushed back.
            if (isFirst)
            {
                m_Selected = true;
                m_Visual.transform.localPosition = m_DefaultSelected;
                m_SettingButton.Enable();
            }
            else
            {
                m_Selected = false;
                m_Visual.transform.localPosition = m_DefaultNotSelected;
                m_SettingButton.Disable();
            }
            UpdateName(node);
        }

        private void UpdateName(JSONNode node)
        {
            // The placeholder is read once up front. Each case uses it and returns when its boss
            // is unseen; a seen boss breaks out and gets its real name below.
            string bossName = (string) node["boss-infos"]["boss-not-seen-name"];
            switch (m_Boss)
            {
                case Boss.COMPUTER:
                    if (DataManager.Instance.Data.Boss_Computer_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                case Boss.GEISHA:
                    if (DataManager.Instance.Data.Boss_Geisha_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                case Boss.MASK:
                    if (DataManager.Instance.Data.Boss_Mask_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                case Boss.PORTAL:
                    if (DataManager.Instance.Data.Boss_Portal_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                case Boss.CLOCK:
                    if (DataManager.Instance.Data.Boss_Clock_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                case Boss.DEER:
                    if (DataManager.Instance.Data.Boss_Deer_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                case Boss.FISH:
                    if (DataManager.Instance.Data.Boss_Fish_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                case Boss.FINAL:
                    if (DataManager.Instance.Data.Boss_Final_Seen == false)
                    {
                        m_TXT_BossName.text = bossName;
                        return;
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Reached only after a case breaks, which means the boss has been seen.
            m_TXT_BossName.text = BossManager.Instance.GetBossName(m_Boss);
        }

        public void MouseEnter()
        {
            m_Visual.DOKill();
            if (m_Selected)
            {
                return;
            }

            // SetUpdate(true) runs the tween on unscaled time, so it still plays when
            // Time.timeScale is 0.
            m_Visual.DOLocalMove(m_MouseNotSelected, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
        }

        public void MouseExit()
        {
            m_Visual.DOKill();
            if (m_Selected)
            {
                return;
            }

            m_Visual.DOLocalMove(m_DefaultNotSelected, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
        }

        public void Click()
        {
            // Clicking the entry that is already selected only plays the cancel sound. This early
            // return also stops the chain when SelectBoss calls Click back on this entry.
            if (m_Selected)
            {
                AudioManager.Play(AudioEvents.Cancel);
                return;
            }
            AudioManager.Play(AudioEvents.UI_ButtonCollection);
            // This must be set before SelectBoss below. The screen calls Click on this entry
            // again, and the flag sends that second call into the early return instead of another
            // SelectBoss.
            m_Selected = true;
            m_Visual.DOKill();
            m_Visual.DOLocalMove(m_DefaultSelected, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
            m_SettingButton.Enable();

            // The sibling index becomes the screen's boss index, which the screen also casts to
            // Boss.
            m_BossInfoScreen.SelectBoss(transform.GetSiblingIndex());
        }

        /// <summary>
        /// The screen calls this on every entry except the chosen one.
        /// </summary>
        public void Disable()
        {
            m_Selected = false;
            m_Visual.DOKill();
            m_Visual.DOLocalMove(m_DefaultNotSelected, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
            m_SettingButton.Disable();
        }
    }
}
