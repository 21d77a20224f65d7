/*
 * If the parent's world x is left of the threshold, sets the panel's pivot to its top-right corner
 * and moves it to the configured local x, keeping y; otherwise it leaves the panel as it is.
 */
using TMPro;
using UnityEngine;

namespace Sytavio.CHE {
	public class ChoiceInfoMover : MonoBehaviour {
		[SerializeField] private Transform m_Parent;
		[SerializeField] private RectTransform m_RectTransform;
		[SerializeField] private float m_X_ThresholdValue;
		[SerializeField] private float m_X_LocalPosition = 375;

		public void Initialize() {
			if (m_Parent.transform.position.x < m_X_ThresholdValue) {
				m_RectTransform.pivot = new Vector2(1, 1);
				m_RectTransform.transform.localPosition = new Vector3(m_X_LocalPosition, m_RectTransform.transform.localPosition.y, 0);
			}
		}
    }
}
