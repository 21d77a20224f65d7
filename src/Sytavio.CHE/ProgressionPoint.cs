/*
 * Marks one point on a progress track. It can switch on a boss or an event indicator, recolour its
 * image to the done colour, and exposes a settable target transform for other code. Indicators are
 * only ever switched on here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class ProgressionPoint : MonoBehaviour
    {
        [SerializeField]
        private Image m_ProgressionPointVisual;

        [SerializeField]
        private GameObject m_BossIndicator;
        [SerializeField]
        private GameObject m_EventIndicator;

        [SerializeField]
        private Color m_DefaultColor = Color.black;
        [SerializeField]
        private Color m_DoneColor = Color.black;

        [SerializeField]
        private Transform m_PlaceToReach;

        public Transform PlaceToReach
        {
            get => m_PlaceToReach; set => m_PlaceToReach = value;
        }

        public void ShowBossIndicator()
        {
            m_BossIndicator.SetActive(true);
        }

        public void ShowEventIndicator()
        {
            m_EventIndicator.SetActive(true);
        }

        public void SetAsFinished()
        {
            m_ProgressionPointVisual.color = m_DoneColor;
        }
    }
}
