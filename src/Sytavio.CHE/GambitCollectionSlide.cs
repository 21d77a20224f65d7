/*
 * Pages through the gambit collection ten at a time, filling a fixed set of icon slots and a row
 * of page indicator circles. OnEnable returns to the first page, and IncreaseIndex and
 * DecreaseIndex step through pages with wraparound. Each page change refills the icons, replays a
 * grid spacing tween and refreshes the indicators, marking pages that hold newly unlocked gambits.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Sytavio.Core;
using DG.Tweening;
using Sytavio.Audio;
using Sytavio.Module.Audio;

namespace Sytavio.CHE
{
    public class GambitCollectionSlide : MonoBehaviour
    {
        /// <summary>
        /// Copy of the library's gambits sorted by Gambit_Library_Index. It is built on the first
        /// UpdateGambit call and reused afterwards, and an entry's position decides its page and
        /// slot.
        /// </summary>
        List<SO_Gambit> m_GambitOrderer = new List<SO_Gambit>();
        [SerializeField]
        private GridLayoutGroup m_Grid;
        [SerializeField]
        private List<GambitLibraryIconBehaviour> m_GambitIconBehaviour;
        [SerializeField]
        private List<HintCircleBehaviour> m_Hints;
        private int m_Index = 0;
        private bool m_Initialize = false;
        private Tween m_Tween;

        private void OnEnable()
        {
            m_Index = 0;
            UpdateUI();
        }

        private void UpdateUI()
        {
            UpdateGambit();
            UpdateVisual();
            UpdateHints();
        }

        private void UpdateGambit()
        {
            if (!m_Initialize)
            {
                m_Initialize = true;
                m_GambitOrderer.Clear();
                m_GambitOrderer.AddRange(GambitLibrary.Instance.GambitsInfo);
                m_GambitOrderer.Sort((SO_Gambit a, SO_Gambit b) => { return a.Gambit_Library_Index.CompareTo(b.Gambit_Library_Index); });
            }

            for (int i = 0; i < m_GambitIconBehaviour.Count; i++)
            {
                GambitLibraryIconBehaviour gLIB = m_GambitIconBehaviour[i];

                // Slot i on page m_Index shows sorted entry i + 10 * m_Index; for example, page 2,
                // slot 3 shows entry 23. Slots past the end of the list are hidden with DoNotShow.
                if (i + (m_Index * 10) >= m_GambitOrderer.Count)
                {
                    gLIB.DoNotShow();
                }
                else
                {
                    gLIB.Initialize(m_GambitOrderer[i + (m_Index * 10)]);
                }

                //To force to change navigation of controller
                if (EventSystem.current.currentSelectedGameObject == gLIB.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    EventSystem.current.SetSelectedGameObject(gLIB.gameObject);
                }
            }
        }

        /// <summary>
        /// Kills the previous tween, snaps the grid spacing to -100 and tweens it to 50 over 0.45 s
        /// with overshoot. The true argument to SetUpdate makes the tween ignore Time.timeScale.
        /// </summary>
        [ContextMenu("UPDATE VISUAL")]
        public void UpdateVisual()
        {
            m_Tween?.Kill();
            m_Grid.spacing = new Vector2(-100, -100);

            Vector2 v = new Vector2(50, 50);
            m_Tween = DOTween.To(() => m_Grid.spacing, x => m_Grid.spacing = x, v, 0.45f).SetEase(Ease.OutBack).SetUpdate(UpdateType.Normal, true);
        }

        private void UpdateHints()
        {
            // The circle for the current page is selected. Every other circle is unselected and
            // flagged when any ID in NewUnlocked sits on its page; for example, a match at sorted
            // position 14 belongs to page 1 (14 / 10).
            for (int i = 0; i < m_Hints.Count; i++)
            {
                HintCircleBehaviour hintCircle = m_Hints[i];
                if (i == m_Index)
                {
                    hintCircle.Select();
                    continue;
                }

                bool newHere = false;

                foreach (string unlocked in DataManager.Instance.Data.NewUnlocked)
                {
                    int n = 0;
                    foreach (SO_Gambit gambit in m_GambitOrderer)
                    {
                        if (gambit.ID.Equals(unlocked))
                        {
                            if (n / 10 != i)
                            {
                                break;
                            }
                            newHere = true;
                            break;
                        }
                        n++;
                    }
                }

                hintCircle.Unselect(newHere);
            }
        }

        public void IncreaseIndex()
        {
            m_Index++;
            // The page count is the gambit count rounded up to tens: 23 gambits give (23 + 9) / 10
            // = 3 pages, so stepping past index 2 wraps to 0.
            if (m_Index >= (m_GambitOrderer.Count + 9) / 10)
            {
                m_Index = 0;
            }
            UpdateUI();
            AudioManager.Play(AudioEvents.UI_ButtonCollection, false, Random.Range(0.9f, 1.1f));
        }

        public void DecreaseIndex()
        {
            m_Index--;
            if (m_Index < 0)
            {
                // Stepping back from page 0 wraps to the last page, which is index 2 for 23
                // gambits.
                m_Index = ((m_GambitOrderer.Count + 9) / 10) - 1;
            }
            UpdateUI();
            AudioManager.Play(AudioEvents.UI_ButtonCollection, false, Random.Range(0.9f, 1.1f));
        }
    }
}
