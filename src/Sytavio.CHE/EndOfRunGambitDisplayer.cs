/*
 * Shows one gambit icon in the end-of-run results, either filled from a gambit or as an empty
 * slot. When a gambit is set, Show enlarges the icon and opens a GambitInfoEndResult at
 * m_PlaceToShowInfos. Hide closes that info and returns the icon to normal size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Sytavio.CHE
{
    public class EndOfRunGambitDisplayer : MonoBehaviour
    {
        [SerializeField]
        private SO_Gambit m_Gambit;
        [SerializeField]
        private GambitInfoEndResult m_GambitInfoEndResult;
        [SerializeField]
        private Transform m_PlaceToShowInfos;
        [SerializeField]
        private Image m_GambitIcon;
        [SerializeField]
        private Shadow m_Shadow;

        [SerializeField]
        private bool m_Initialized;
        public bool Initialized { get => m_Initialized; set => m_Initialized = value; }

        public void Initialize(SO_Gambit info)
        {
            m_Gambit = info;
            m_GambitIcon.color = Color.white;
            m_GambitIcon.sprite = info.GambitVisual;
            m_Shadow.enabled = true;

            Initialized = true;
        }

        /// <summary>
        /// An empty slot collapses the icon to scale zero, turns the shadow off and sets
        /// Initialized to false. Show then does nothing because m_Gambit is null.
        /// </summary>
        public void InitializeEmpty(Sprite sprite, Color color)
        {
            m_Gambit = null;
            m_GambitIcon.sprite = sprite;
            m_GambitIcon.color = color;
            m_GambitIcon.transform.localScale = Vector3.zero;
            m_Shadow.enabled = false;

            Initialized = false;
        }

        public void Show()
        {
            if (m_Gambit == null)
            {
                return;
            }

            // Killing the running scale tween first keeps rapid show and hide calls from stacking;
            // the icon grows to 1.2 times its size.
            transform.DOKill(false);
            transform.DOScale(Vector3.one * 1.2f, 0.25f).SetEase(Ease.OutBack);
            m_GambitInfoEndResult.Initialize(m_Gambit, m_PlaceToShowInfos);
            m_GambitInfoEndResult.Show();
        }

        public void Hide()
        {
            m_GambitInfoEndResult.Hide();
            transform.DOKill(false);
            transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InBack);
        }
    }
}
