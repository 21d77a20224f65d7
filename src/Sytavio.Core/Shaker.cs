/*
 * Shakes its transform by adding a random offset each frame and tracking only the offset it
 * applied last. Each frame removes that offset and applies the new one, so any other movement of
 * the transform during the shake is kept. Starting a new shake, ending one or disabling the
 * component all go through SetOffset, so no displacement is left behind.
 */
using System.Collections;
using UnityEngine;

namespace Sytavio.Core
{
    // Sits on the camera: shakes its transform around wherever the camera is going, then leaves it as it found it.
    public class Shaker : SingletonMonoBehaviour<Shaker>
    {
        #region Fields

        [SerializeField]
        private float m_DefaultDuration = 0.3f;

        [SerializeField]
        private float m_DefaultStrength = 0.1f;

        private Coroutine m_ShakeRoutine;
        private Vector3 m_Offset;

        #endregion

        #region Public Methods

        public void Shake()
        {
            Shake(m_DefaultDuration, m_DefaultStrength);
        }

        public void Shake(float duration)
        {
            Shake(duration, m_DefaultStrength);
        }

        // Without a curve the shake fades out.
        public void Shake(float duration, float strength)
        {
            Shake(duration, strength, AnimationCurve.Linear(0f, 1f, 1f, 0f));
        }

        // The curve scales the strength over the shake's normalized time.
        public void Shake(float duration, float strength, AnimationCurve curve)
        {
            // The stopped coroutine's offset stays in m_Offset, and the new shake's first
            // SetOffset replaces it, so restarting never adds up displacement.
            if (m_ShakeRoutine != null)
            {
                StopCoroutine(m_ShakeRoutine);
            }
            m_ShakeRoutine = StartCoroutine(CO_Shake(duration, strength, curve));
        }

        #endregion

        #region Private Methods

        private IEnumerator CO_Shake(float duration, float strength, AnimationCurve curve)
        {
            float clock = 0f;
            while (clock < duration)
            {
                // e.g. strength 0.1 with the default fade-out curve at half time gives 0.1 × 0.5 =
                // 0.05, so each of x and y moves within ±0.05. z is never shaken.
                float amount = strength * curve.Evaluate(clock / duration);
                SetOffset(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * amount);
                yield return null;
                clock += Time.deltaTime;
            }

            SetOffset(Vector3.zero);
            m_ShakeRoutine = null;
        }

        private void SetOffset(Vector3 offset)
        {
            // Applies only the change since the last offset, e.g. going from offset x 0.05 to x
            // −0.02 moves the transform by −0.07 and leaves any other movement untouched.
            transform.localPosition += offset - m_Offset;
            m_Offset = offset;
        }

        #endregion

        #region Unity Events

        /// <summary>
        /// Deactivating the object stops its coroutines before they reach the final SetOffset, so
        /// the offset is removed here instead.
        /// </summary>
        private void OnDisable()
        {
            SetOffset(Vector3.zero);
            m_ShakeRoutine = null;
        }

        #endregion
    }
}
