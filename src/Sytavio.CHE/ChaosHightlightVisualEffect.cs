/*
 * Animates a highlight that shows a counted-up vote value with a circle burst and a pulsing color.
 * Initialize stores the value and arms the animation, which then plays on the next OnEnable. The
 * coroutine that counts up and fades the text clears the flag, so re-enabling without a new
 * Initialize only resets the visuals. Update pulses the highlight color every frame, and BumpCross
 * plays a separate scale pulse on m_FeedbackCantPlay.
 */
using System.Collections;
using Sytavio.TextHelpers;
using DG.Tweening;
using TMPro;
using UnityEngine;


namespace Sytavio.CHE
{
    public class ChaosHightlightVisualEffect : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer m_Highlight;
        
        [SerializeField] private Color m_LerpingColor_1 = Color.white;
        [SerializeField] private Color m_LerpingColor_2 = Color.white;
        
        [SerializeField] private Transform m_CircleTransform;
        [SerializeField] private SpriteRenderer m_CircleSprite;
        [SerializeField] private Color m_CircleColor = Color.white;
        
        [SerializeField] private CountingText m_PercentageText;
        [SerializeField] private TMP_Text m_Text;
        
        [SerializeField] private Transform m_FeedbackCantPlay;
        
        private int m_Vote;
        private bool m_ShowAnimation;

        public void Initialize(int vote)
        {
            m_Vote = vote;
            m_ShowAnimation = true;
        }

        public void BumpCross()
        {
            // DOKill cancels a bump still running, so rapid calls restart from 0.8 instead of
            // stacking tweens. The pulse grows to full size in 0.15 s, then shrinks back to 0.8
            // over 0.35 s after a 0.4 s delay.
            m_FeedbackCantPlay.DOKill();
            m_FeedbackCantPlay.localScale = Vector3.one * 0.8f;
            
            m_FeedbackCantPlay.DOScale(endValue: Vector3.one, duration: 0.15f);
            m_FeedbackCantPlay.DOScale(endValue: Vector3.one * 0.8f, duration: 0.35f).SetDelay(0.4f);
        }

        private void OnEnable()
        {
            // Killing old tweens and restoring the circle color undoes a previous play's fade,
            // which leaves the circle at alpha 0.
            m_Text.DOKill();
            m_CircleTransform.DOKill();
            m_CircleSprite.DOKill();

            m_CircleSprite.color = m_CircleColor;
            m_Highlight.color = Color.white;
            
            // restart the percentage
            m_Text.transform.localScale = Vector3.zero;
            // Without a pending Initialize, the text stays scaled to zero and nothing animates.
            if (m_ShowAnimation == false) return;
            
            m_CircleTransform.DOScale(endValue: Vector3.one, duration: 0.5f).SetEase(Ease.OutBack);
            m_CircleSprite.DOFade(endValue: 0f, duration: 0.65f).SetDelay(0.3f);
            
            m_Text.DOFade(endValue: 1, duration: 0.2f);
            m_Text.transform.DOScale(endValue: Vector3.one, duration: 0.2f).SetDelay(0.3f);
            
            
            // Resetting to 0 keeps a stale number from showing. Counting starts only after the 0.5
            // s circle scale tween.
            m_PercentageText.SetValue(value: 0);
            StartCoroutine(routine: CO_LaunchCountingText(delay: 0.5f));
        }

        IEnumerator CO_LaunchCountingText(float delay)
        {
            yield return new WaitForSeconds(seconds: delay);
            // launch countingUp
            m_PercentageText.CountFromTo(baseValue: 0, targetValue: m_Vote, duration: 1f);
            
            // 1.2 s covers the 1 s count plus a short pause before the bump. The text fades 1 s
            // after this point, once the bump has finished.
            yield return new WaitForSeconds(seconds: 1.2f);
            // bump the level
            m_Text.transform.DOScale(endValue: Vector3.one * 1.2f, duration: 0.2f);
            m_Text.transform.DOScale(endValue: Vector3.one, duration: 0.2f).SetDelay(0.4f);
            
            m_Text.DOFade(endValue: 0, duration: 0.25f).SetDelay(1f);
            // Disarms so that a later OnEnable does not replay the sequence.
            m_ShowAnimation = false;
        }

        private void Update()
        {
            // PingPong over Time.time with length 1 makes t sweep 0 to 1 and back every 2 s; at
            // Time.time 1.5, t is 0.5, which gives the midpoint color.
            m_Highlight.color = Color.Lerp(a: m_LerpingColor_1, b: m_LerpingColor_2, t: Mathf.PingPong(t: Time.time, length: 1f));
        }
    }
}
