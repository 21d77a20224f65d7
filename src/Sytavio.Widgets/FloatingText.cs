/*
 * Animates one text from a spawn point. Float sets the text, picks a start point jittered around
 * the origin and restarts the coroutine. Each frame the coroutine sets position, uniform scale and
 * alpha from the curves evaluated at normalized time. At the end the object is passed to onEnd, or
 * destroyed when onEnd is null. The base colour from Awake or SetColor is only multiplied by the
 * alpha curve, never overwritten by it.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Sytavio.Widgets
{
    // One text of a FloatingTextSpawner: rises from where it is spawned, scaling and fading along the spawner's curves,
    // then hands itself back (to the spawner's pool), or destroys itself when nobody takes it back.
    public class FloatingText : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private TMP_Text m_Text;

        private Color m_Color = Color.white;
        private Coroutine m_FloatRoutine;

        #endregion

        #region Unity Events

        private void Awake()
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<TMP_Text>();
            }
            // The colour set in the inspector becomes the base colour whose alpha the alpha curve
            // scales.
            m_Color = m_Text.color;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Also stores the colour, because CO_Float rebuilds the text colour from m_Color every
        /// frame and would otherwise undo a colour set only on the text.
        /// </summary>
        public void SetColor(Color color)
        {
            m_Color = color;
            m_Text.color = color;
        }

        public void Float(Transform origin, Vector2 positionRandomness, string text, float duration, float xTranslation,
            float yTranslation, AnimationCurve alphaCurve, AnimationCurve scaleCurve, AnimationCurve xCurve,
            AnimationCurve yCurve, Action<FloatingText> onEnd, Space space = Space.World)
        {
            m_Text.text = text;

            // Each axis gets a uniform offset within ± half its randomness, e.g. randomness (2, 1)
            // puts x within ±1 and y within ±0.5 of the origin. z comes from the origin unchanged.
            Vector3 start = origin.position + new Vector3(
                (UnityEngine.Random.value - 0.5f) * positionRandomness.x,
                (UnityEngine.Random.value - 0.5f) * positionRandomness.y,
                0f);

            // Reusing an instance stops its old animation, and that animation's onEnd is then
            // never called.
            if (m_FloatRoutine != null)
            {
                StopCoroutine(m_FloatRoutine);
            }
            m_FloatRoutine = StartCoroutine(CO_Float(start, duration, xTranslation, yTranslation, alphaCurve, scaleCurve,
                xCurve, yCurve, onEnd, space));
        }

        #endregion

        #region Private Methods

        private IEnumerator CO_Float(Vector3 start, float duration, float xTranslation, float yTranslation,
            AnimationCurve alphaCurve, AnimationCurve scaleCurve, AnimationCurve xCurve, AnimationCurve yCurve,
            Action<FloatingText> onEnd, Space space)
        {
            transform.position = start;
            // The local start is read after moving to the world start, so the Self branch moves
            // relative to the parent from the same spot.
            Vector3 startLocal = transform.localPosition;
            float clock = 0f;

            while (true)
            {
                // Clamping makes the last frame land exactly on t = 1, e.g. duration 0.5 with
                // clock 0.52 still evaluates every curve at 1.
                float t = Mathf.Clamp01(clock / duration);
                // The curves scale the translation amounts, so an x or y curve that ends at 1
                // leaves the text exactly xTranslation and yTranslation from its start.
                Vector3 translation = new Vector3(xCurve.Evaluate(t) * xTranslation, yCurve.Evaluate(t) * yTranslation, 0f);

                if (space == Space.Self)
                {
                    transform.localPosition = startLocal + translation;
                }
                else
                {
                    transform.position = start + translation;
                }
                transform.localScale = Vector3.one * scaleCurve.Evaluate(t);
                m_Text.color = new Color(m_Color.r, m_Color.g, m_Color.b, m_Color.a * alphaCurve.Evaluate(t));

                // The break comes after the t = 1 values are applied, so the end pose and alpha
                // are set before onEnd runs in that same frame.
                if (t >= 1f)
                {
                    break;
                }
                yield return null;
                clock += Time.deltaTime;
            }

            m_FloatRoutine = null;
            if (onEnd != null)
            {
                onEnd(this);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        #endregion
    }
}
