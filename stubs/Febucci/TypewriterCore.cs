// Stand-in for Febucci Text Animator's Febucci.UI.Core.TypewriterCore (package not available here): reveals the TMP text of its GameObject letter by letter over simulated time whenever that text changes, can be skipped, raises onTextShowed.
using System.Collections;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Febucci.UI.Core
{
    public abstract class TypewriterCore : MonoBehaviour
    {
        private const int k_AllVisible = 99999;
        private static readonly Regex s_Tags = new Regex("<[^>]*>");

        public UnityEvent onTextShowed = new UnityEvent();

        private TMP_Text m_Text;
        private string m_ShownText = "";
        private int m_VisibleCount;
        private Coroutine m_Routine;

        public bool isShowingText { get; private set; }

        protected abstract float GetWaitAppearanceTimeOf(char character);

        protected virtual void Update()
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<TMP_Text>();
            }

            if (m_Text != null && m_Text.text != m_ShownText)
            {
                StartShowing();
            }
        }

        public void SkipTypewriter()
        {
            if (!isShowingText)
            {
                return;
            }

            StopCoroutine(m_Routine);
            Finish();
        }

        private void StartShowing()
        {
            if (m_Routine != null)
            {
                StopCoroutine(m_Routine);
            }

            m_ShownText = m_Text.text;
            string visible = s_Tags.Replace(m_ShownText, "");
            m_VisibleCount = visible.Length;
            isShowingText = true;
            m_Text.maxVisibleCharacters = 0;
            m_Routine = StartCoroutine(ShowLetters(visible));
        }

        private IEnumerator ShowLetters(string visible)
        {
            for (int i = 0; i < visible.Length; i++)
            {
                float wait = GetWaitAppearanceTimeOf(visible[i]);
                if (wait > 0f)
                {
                    yield return new WaitForSeconds(wait);
                }

                m_Text.maxVisibleCharacters = i + 1;
            }

            Finish();
        }

        private void Finish()
        {
            m_Routine = null;
            m_Text.maxVisibleCharacters = k_AllVisible;
            isShowingText = false;
            onTextShowed.Invoke();
        }
    }
}
