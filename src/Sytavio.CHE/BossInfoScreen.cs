/*
 * Shows the details panel for one boss at a time and keeps the list of BossInfoButton entries in
 * step with it. OnEnable resets to the first boss, re-initializes every button and hides the name
 * container. SelectBoss, reached from a button's Click, stores the index, selects one button,
 * deselects the rest and refreshes the panel through UpdateUI. The index is used both to pick a
 * sprite and as a Boss value, so button order, sprite order and Boss order must agree.
 */
using System;
using Sytavio.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class BossInfoScreen : MonoBehaviour
    {
        /// <summary>
        /// The order must follow the Boss enum, because positions here are compared with the index
        /// that UpdateUI casts to Boss.
        /// </summary>
        [SerializeField] private BossInfoButton[] m_BossInfoButtons;
        [SerializeField] private Sprite[] m_BossImages;
        [SerializeField] private Image m_BossImage;
        [SerializeField] private TMP_Text m_BossName;
        [SerializeField] private TMP_Text m_BossPower;
        [SerializeField] private TMP_Text m_BossLore;
        [SerializeField] private Transform m_NameContainer;
        [SerializeField] private Transform m_HiddenPlace;
        [SerializeField] private Transform m_PlaceToReach;

        /// <summary>
        /// Raised after every SelectBoss, once the panel has been refreshed.
        /// </summary>
        public Action OnChangeBoss;

        private int m_Index = 0;
        /// <summary>
        /// Localization tree cached in OnEnable and read by UpdateUI for the unseen placeholders.
        /// </summary>
        private JSONNode m_Node;
        private void OnEnable()
        {
            m_Index = 0;
            JSONNode node = LocalizationManager.Instance.GetTraduction();
            for (int i = 0; i < m_BossInfoButtons.Length; i++)
            {
                m_BossInfoButtons[i].Initialize(node, i == 0 ? true : false);
            }
            // Starts the container at the hidden spot, so the first UpdateUI slides it in from
            // there and not from wherever it was left.
            m_NameContainer.transform.localPosition = m_HiddenPlace.localPosition;
            m_Node = LocalizationManager.Instance.GetTraduction();
            UpdateUI();
        }

        public void UpdateUI()
        {
            m_NameContainer.DOKill();
            // Both tweens start now. The 0.1 s move back to the hidden spot ends before the second
            // tween's 0.3 s delay runs out, so the container dips away and then springs in over
            // the next 0.4 s.
            m_NameContainer.DOLocalMove(m_HiddenPlace.localPosition, 0.1f).SetUpdate(true);
            m_NameContainer.DOLocalMove(m_PlaceToReach.localPosition, 0.4f).SetDelay(0.3f).SetEase(Ease.OutBack).SetUpdate(true);
            m_BossImage.sprite = m_BossImages[m_Index];
            bool seen = false;
            switch ((Boss)m_Index)
            {
                case Boss.COMPUTER: seen = DataManager.Instance.Data.Boss_Computer_Seen;
                    break;
                case Boss.GEISHA: seen = DataManager.Instance.Data.Boss_Geisha_Seen;
                    break;
                case Boss.MASK: seen = DataManager.Instance.Data.Boss_Mask_Seen;
                    break;
                case Boss.PORTAL: seen = DataManager.Instance.Data.Boss_Portal_Seen;
                    break;
                case Boss.CLOCK: seen = DataManager.Instance.Data.Boss_Clock_Seen;
                    break;
                case Boss.DEER: seen = DataManager.Instance.Data.Boss_Deer_Seen;
                    break;
                case Boss.FISH: seen = DataManager.Instance.Data.Boss_Fish_Seen;
                    break;
                case Boss.FINAL: seen = DataManager.Instance.Data.Boss_Final_Seen;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Unseen bosses are drawn as a black silhouette of the same sprite.
            m_BossImage.color = seen ? Color.white : Color.black;
            m_BossImage.DOKill();
            if (seen)
            {
                // Seen bosses pop from 90% to full size over 0.2 s.
                m_BossImage.transform.localScale = Vector3.one * 0.9f;
                m_BossImage.transform.DOScale(Vector3.one, 0.2f);
                m_BossName.text = BossManager.Instance.GetBossName((Boss)m_Index);
                m_BossPower.text = BossManager.Instance.GetBossPower((Boss)m_Index);
                m_BossLore.text = BossManager.Instance.GetBossLore((Boss)m_Index);
            }
            else
            {
                m_BossImage.transform.localScale = Vector3.one;
                m_BossName.text = (string) m_Node["boss-infos"]["boss-not-seen-name"];
                m_BossPower.text = (string) m_Node["boss-infos"]["boss-not-seen-power"];
                m_BossLore.text = (string) m_Node["boss-infos"]["boss-not-seen-lore"];
            }
        }

        public void SelectBoss(int i)
        {
            m_Index = i;
            int pos = 0;
            foreach (var bossInfoButton in m_BossInfoButtons)
            {
                if (m_Index == pos)
                {
                    // When the call came from this button's own Click, the button is already
                    // flagged selected, so this Click returns without calling SelectBoss again.
                    bossInfoButton.Click();
                    UpdateUI();
                }
                else
                {
                    bossInfoButton.Disable();
                }

                pos++;
            }
            OnChangeBoss?.Invoke();
        }
    }
}
