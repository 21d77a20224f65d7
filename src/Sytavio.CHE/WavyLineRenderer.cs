/*
 * Shows and hides a LineRenderer, either at once or after a timed coroutine. Every call first
 * stops a pending timed hide, so the last call wins.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    // A tentacle of the mask boss: a line that waves while shown.
    public class WavyLineRenderer : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private LineRenderer m_Line;

        private Coroutine m_HideRoutine;

        #endregion

        #region Properties

        public LineRenderer Line => m_Line;

        #endregion

        #region Unity Events

        private void Awake()
        {
            if (m_Line == null)
            {
                // Falls back to a LineRenderer on the same object when none is assigned.
                m_Line = GetComponent<LineRenderer>();
            }
        }

        #endregion

        #region Public Methods

        public void Show()
        {
            StopHiding();
            m_Line.enabled = true;
        }

        public void Hide()
        {
            StopHiding();
            m_Line.enabled = false;
        }

        public void Hide(float duration, float delay)
        {
            StopHiding();
            m_HideRoutine = StartCoroutine(CO_Hide(duration + delay));
        }

        #endregion

        #region Private Methods

        private void StopHiding()
        {
            if (m_HideRoutine != null)
            {
                StopCoroutine(m_HideRoutine);
                m_HideRoutine = null;
            }
        }

        private IEnumerator CO_Hide(float time)
        {
            yield return new WaitForSeconds(time);
            m_Line.enabled = false;
            // Cleared so a later StopHiding does not try to stop a finished coroutine.
            m_HideRoutine = null;
        }

        #endregion
    }
}
