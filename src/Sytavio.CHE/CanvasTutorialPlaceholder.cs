/*
 * Pages through a sequence of tutorial messages, showing only the one at the current index,
 * disabling the left arrow on the first page and tweening a row of dot images to mark the
 * position. Next and Previous move the index and redraw. Stepping past the last message does not
 * redraw; it asks the tutorial interface singleton to switch to the choice canvas instead.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Sytavio.Core;

namespace Sytavio.CHE
{
    public class CanvasTutorialPlaceholder : MonoBehaviour
    {
        [SerializeField] private float m_DefaultSize = 0.5f;
        [SerializeField] private float m_SelectedSize = 1f;
        [SerializeField] private Color m_DefaultColor = Color.white;
        [SerializeField] private Color m_SelectedColor = Color.black;

        [SerializeField] private TutorialMessage[] m_Messages;

        [SerializeField] private int m_Index = 0;

        [SerializeField] private Button m_LeftArrow;

        [SerializeField] private Image[] m_Dots;

        private void OnEnable()
        {
            // Each enable restarts at the first message.
            m_Index = 0;
            LoadUI();
        }

        private void LoadUI()
        {
            for (int i=0; i<m_Messages.Length; i++)
            {
                if (i == m_Index)
                {
                    m_Messages[i].Appear();
                    continue;
                }

                m_Messages[i].Hide();
            }

            if (m_Index == 0)
            {
                HideLeftArrow();
            }
            else
            {
                ShowLeftArrow();
            }

            for (int i = 0; i < m_Dots.Length; i++)
            {
                // Both the colour and scale tweens are killed so that, after quick clicks, an
                // older tween cannot finish after the new one.
                m_Dots[i].DOKill();
                m_Dots[i].transform.DOKill();
                if (i == m_Index)
                {
                    m_Dots[i].DOColor(m_SelectedColor, .2f);
                    m_Dots[i].transform.DOScale(Vector3.one * m_SelectedSize, .2f);
                    continue;
                }

                m_Dots[i].DOColor(m_DefaultColor, .2f);
                m_Dots[i].transform.DOScale(Vector3.one * m_DefaultSize, .2f);
            }
        }

        private void ShowLeftArrow()
        {
            m_LeftArrow.interactable = true;
        }

        private void HideLeftArrow()
        {
            m_LeftArrow.interactable = false;
        }

        public void Next()
        {
            m_Index++;
            // With three messages, Next from index 2 gives 3, which switches canvases and leaves
            // the index at 3 until the next enable resets it.
            if (m_Index >= m_Messages.Length)
            {
                ShowChoiceCanvas();
                return;
            }
            LoadUI();
        }

        private void ShowChoiceCanvas()
        {
            SingletonMonoBehaviour<InterfaceManagerTutorial>.Instance.ShowChoicesCanvas();
        }

        public void Previous()
        {
            m_Index--;
            // Previous on the first page clamps back to 0 and skips the redraw, since nothing
            // changed.
            if (m_Index < 0)
            {
                m_Index = 0;
                return;
            }
            LoadUI();
        }
    }
}
