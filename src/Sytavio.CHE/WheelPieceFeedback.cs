/*
 * Shows the state of one wheel piece through its Outline colour: the default colour when enabled,
 * the validated colour when selected, and the disabled colour otherwise. The disabled colour is
 * settable so that the wheel can swap it. PlayBrokenEffect builds an endless flicker sequence.
 * KillSequence runs before it and before Select, UnSelect and StopBrokenEffect, so only one
 * flicker is alive at a time. Highlight pulses a separate image.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class WheelPieceFeedback : MonoBehaviour
    {
        [Header("Colors")]
        [SerializeField]
        private Color m_DefaultColor = Color.black;
        [SerializeField]
        private Color m_ValidatedColor = Color.green;
        [SerializeField]
        private Color m_DisabledColor = Color.red;

        [Header("References")]
        [SerializeField]
        private Outline m_Outline;
        [SerializeField]
        private Image m_Highlight;


        private Sequence brokenSequence;
        
        // -------------------- public --------------------

        public Color DisabledColor { get => m_DisabledColor; set => m_DisabledColor = value; }

        private void Start()
        {
            if (m_Outline == null)
            {
                // Enable repeats this lookup because it can be called before Start.
                m_Outline = GetComponent<Outline>();
            }
        }

        public void Select()
        {
            KillSequence();
            
            m_Outline.effectColor = m_ValidatedColor;
        }

        public void UnSelect()
        {
            KillSequence();
            
            m_Outline.effectColor = DisabledColor;
        }

        public void Disable()
        {
            // Unlike Select and UnSelect, this does not stop a running flicker, which keeps
            // driving the colour.
            m_Outline.effectColor = DisabledColor;
        }

        public void Enable()
        {
            if (m_Outline == null)
            {
                m_Outline = GetComponent<Outline>();
            }
            m_Outline.effectColor = m_DefaultColor;
        }

        public void PlayBrokenEffect()
        {
            KillSequence();

            brokenSequence = DOTween.Sequence();
            // Four flashes to the validated colour and back, each with random timing. Yoyo looping
            // on unscaled time then plays the whole sequence backward and forward forever.
            for (int i = 0; i < 4; i++)
            {
                var firstDuration = Random.Range(0.05f, 0.2f);
                var secondDuration = Random.Range(0.1f, 0.3f);
                brokenSequence.Append(m_Outline.DOColor(m_ValidatedColor, firstDuration).SetEase(Ease.OutFlash));
                brokenSequence.Append(m_Outline.DOColor(DisabledColor, firstDuration).SetEase(Ease.InFlash));
                brokenSequence.AppendInterval(secondDuration);
            }

            brokenSequence.Append(m_Outline.DOColor(DisabledColor, 0.6f).SetEase(Ease.OutCubic));
            brokenSequence.SetLoops(-1,LoopType.Yoyo).SetUpdate(true);
        }

        public void StopBrokenEffect()
        {
            m_Highlight.DOKill();
            // A zero-duration fade hides the highlight at once after its pending tweens are
            // killed.
            m_Highlight.DOFade(0, 0);
            KillSequence();
            m_Outline.effectColor = DisabledColor;
        }

        private void KillSequence()
        {
            if (brokenSequence != null && brokenSequence.IsActive())
            {
                brokenSequence.Kill();
                brokenSequence = null;
            }
        }

        public void Highlight()
        {
            // Both fades target the same alpha. The second waits 0.3 s, so the image fades in over
            // 0.2 s, holds for 0.1 s, and is hidden again by 0.5 s.
            m_Highlight.DOFade(1,.2f);
            m_Highlight.DOFade(0, 0.2f).SetDelay(0.3f);
        }
    }
}
