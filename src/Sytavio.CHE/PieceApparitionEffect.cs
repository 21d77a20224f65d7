/*
 * Plays a piece's arrival animation: a fake sprite seen through a sprite mask fades in and slides
 * into place while an aura scales up, and the real visual and shadow are switched on once the aura
 * finishes. Start runs the default timeline, and SpeedUpPromotionEnemy kills those tweens and
 * replays them with every time divided by FlowManager's speed factor. m_FadeValue is tweened
 * toward 1 and pushed into the aura material's _Fade property every frame by Update, and
 * DisableMask finally turns off the fake renderers and the mask.
 */
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class PieceApparitionEffect : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Shader property ID cached once, so Update does not look it up by name each frame.
        /// </summary>
        private static readonly int Fade = Shader.PropertyToID("_Fade");
        
        [SerializeField] private bool m_LaunchAnimationAtStart = true;
        [SerializeField] private GameObject m_Apparition;
        [SerializeField] private GameObject m_Shadow;
        [SerializeField] private GameObject m_RealVisual;

        [SerializeField] private GameObject m_GeishaMask;
        [SerializeField] private SpriteRenderer m_GeishaMaskRenderer;

        [SerializeField] private Transform m_AuraTransform;
        [SerializeField] private SpriteRenderer m_AuraRenderer;
        [SerializeField] private Material m_PromotionAura;
        
        [SerializeField] private SpriteRenderer m_FakeRenderer;
        [SerializeField] private Transform m_FakeRendererTransform;
        [SerializeField] private SpriteMask m_Mask;
        
        [SerializeField] private ParticleSystem m_PS_Appear;

        private float m_FadeValue;

        #endregion

        #region Properties

        public bool LaunchAnimationAtStart { get => m_LaunchAnimationAtStart; set => m_LaunchAnimationAtStart = value; }

        public GameObject Shadow { get => m_Shadow; set => m_Shadow = value; }

        #endregion

        #region Methods

        /// <summary>
        /// Swaps the aura material; Update then writes the fade into the new material.
        /// </summary>
        public void PromotionAura()
        {
            m_AuraRenderer.material = m_PromotionAura;
        }

        /// <summary>
        /// Default timeline in seconds: aura 0–0.2 then EnableRealVisual, fake fades in 0–0.3,
        /// slides home 0.4–1.4, fades out 1.4–1.7, fade value runs 1–2 then DisableMask.
        /// </summary>
        private void Start()
        {
            if (!LaunchAnimationAtStart)
                return;
            
            if (BossManager.Instance.ShouldShowGeishaMask() && GetComponent<BasePieceBehaviour>().PieceColor == PieceColor.BLACK)
            {
                m_GeishaMask.SetActive(true);
            }
            else
            {
                m_FakeRenderer.sprite = m_RealVisual.GetComponent<SpriteRenderer>().sprite;
            }

            m_Apparition.SetActive(true);

            Shadow.SetActive(false);
            m_RealVisual.SetActive(false);
            
            // Zero x scale makes the aura grow sideways from a line to full size.
            m_AuraTransform.localScale = new Vector3(0f, 1f, 1f);
            m_AuraTransform.DOScale(Vector3.one, 0.2f).OnComplete(EnableRealVisual).SetEase(Ease.OutBack);

            m_FakeRenderer.DOFade(1f, 0.3f);
            m_FakeRendererTransform.DOLocalMove(Vector3.zero, 1f).SetDelay(0.4f);
            DOTween.To(() => 
                    m_FadeValue, 
                    x => m_FadeValue = x, 
                    1f, 
                    1f)
                .SetDelay(1f)
                .OnComplete(DisableMask);
            m_FakeRenderer.DOFade(0f, 0.3f).SetDelay(1.4f);
            m_GeishaMaskRenderer.DOFade(0f, 0.3f).SetDelay(1.4f);
        }

        private void Update()
        {
            // Renderer.material gives this renderer its own material instance, so the fade affects
            // only this piece.
            m_AuraRenderer.material.SetFloat(Fade, m_FadeValue);
        }

        private void DisableMask()
        {
            m_FakeRenderer.enabled = false;
            m_GeishaMaskRenderer.enabled = false;
            m_GeishaMaskRenderer.enabled = false;
            m_Mask.enabled = false;
        }

        /// <summary>
        /// Replays the timeline faster from the current tween values, since aura scale and
        /// m_FadeValue are not reset. With speed 2: aura 0.1 s, slide starts at 0.2 s and lasts 0.3
        /// s, fade value starts at 0.5 s and lasts 0.5 s, fake fades out at 0.7 s.
        /// </summary>
        public void SpeedUpPromotionEnemy()
        {
            float _Speed = FlowManager.Instance.EnemyPromotionSpeedUp;
            DOTween.Kill(m_AuraTransform);
            DOTween.Kill(m_FakeRenderer);
            DOTween.Kill(m_FakeRendererTransform);
            DOTween.Kill(m_AuraTransform);
            DOTween.Kill(m_GeishaMaskRenderer);
            
            m_AuraTransform.DOScale(Vector3.one, 0.2f / _Speed).OnComplete(EnableRealVisual).SetEase(Ease.OutBack);

            m_FakeRenderer.DOFade(1f, 0.3f / _Speed);
            m_FakeRendererTransform.DOLocalMove(Vector3.zero, 1f / _Speed - 0.2f).SetDelay(0.4f / _Speed);
            DOTween.To(() => 
                    m_FadeValue, 
                    x => m_FadeValue = x, 
                    1f, 
                    1f / _Speed)
                .SetDelay(1f / _Speed)
                .OnComplete(DisableMask);
            m_FakeRenderer.DOFade(0f, 0.3f / _Speed).SetDelay(1.4f / _Speed);
            m_GeishaMaskRenderer.DOFade(0f, 0.3f / _Speed).SetDelay(1.4f / _Speed);
        }

        private void EnableRealVisual()
        {
            m_PS_Appear.Play();
            Shadow.SetActive(true);
            m_RealVisual.SetActive(true);
        }
        #endregion
    }
}
