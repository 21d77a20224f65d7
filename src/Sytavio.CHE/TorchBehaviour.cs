using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    /// <summary>
    /// Gère l'animation de la flamme (scale), l'effet de "pulsation" du halo (couleur)
    /// et un léger effet de "lévitation" (position Y).
    /// </summary>
    public class TorchBehaviour : MonoBehaviour
    {
        [Header("Torch Components")]
        [SerializeField] private ParticleSystem m_PS_Torch;
        [SerializeField] private ParticleSystem m_PS_TorchAppear;
        [SerializeField] private SpriteRenderer m_Halo;
        [SerializeField] private SpriteRenderer m_Flame;       

        [Header("Flame Animation Settings")]
        [SerializeField] private Vector2 m_FlameScaleRange = new Vector2(0.9f, 1.1f);        
        [SerializeField] private SpriteRenderer m_Pillar;

        [Header("Halo Glow Settings")]        
        [SerializeField] private Color m_HaloColorMin = new Color(1f, 0.7f, 0.3f, 1f);    // Couleur chaude (ex: orange/jaune clair)
        [SerializeField] private Color m_HaloColorMax = new Color(1f, 0.9f, 0.6f, 1f);    // Couleur plus vive

        [Header("Levitation Settings")]        
        [SerializeField] private float m_FloatAmplitude = 0.05f;  // Hauteur maximale de l’oscillation               
        [SerializeField] private float m_FloatSpeed = 1f;         // Vitesse de l’oscillation

        // Pour l’oscillation haute fréquence de la flamme
        private float m_HaloPulseSpeed = 2f;       // Vitesse de l’oscillation du halo
        /// <summary>
        /// Both speeds, and m_FloatAmplitude, are replaced by random values in Awake, so these
        /// initializers and the Inspector amplitude never take effect.
        /// </summary>
        private float m_FlameFlickerSpeed = 10f;   // Plus c’est élevé, plus la flamme “scintille”

        // Variables internes
        private float m_FlameBaseScaleY;           // Scale initial en Y de la flamme
        private float m_HaloPulseTime;             // Temps pour le halo
        private float m_InitialY;
        private float m_FloatOffset;

        /// <summary>
        /// Levitation rebuilds the local position from this every frame, overwriting any other
        /// local movement until Fall.
        /// </summary>
        private Vector3 m_InitialLocalPosition;    // Sauvegarde de la position locale initiale
        public SpriteRenderer Pillar { get => m_Pillar; set => m_Pillar = value; }

        /// <summary>
        /// Set by Fall to stop Update, so levitation no longer overwrites the fall tweens.
        /// </summary>
        private bool m_Fall;

        private void Awake()
        {
            // On enregistre les positions initiales
            m_InitialLocalPosition = transform.localPosition;            

            // Pour un petit décalage aléatoire, afin que toutes les torches
            // n’oscillent pas de façon parfaitement synchrone
            if(m_Flame != null)
                m_FlameBaseScaleY = m_Flame.transform.localScale.y;
            
            // Halo speed becomes 1 to 3, flicker 10 to 20, and float amplitude 0.05 to 0.15 units.
            m_HaloPulseSpeed = Random.Range(1f, 3f);
            m_FlameFlickerSpeed = Random.Range(10f, 20f);
            m_FloatAmplitude = Random.Range(0.05f, 0.15f);
        }

        public void Appear(float delay)
        {
            StartCoroutine(CO_Appear(delay));
        }

        private IEnumerator CO_Appear(float delay) 
        { 
            yield return new WaitForSeconds(delay);

            m_PS_TorchAppear.Play();
            m_PS_Torch.Play();
            // Resets the pillar tint to plain white.
            m_Pillar.color = Color.white;
            m_Flame.enabled = true;
            m_Halo.enabled = true;
        }

        private void Update()
        {
            if (m_Fall)
                return;

            AnimateFlame();
            AnimateHalo();
            AnimateLevitation();
        }

        /// <summary>
        /// Animation de scale sur l'axe Y pour la flamme (effet oscillant).
        /// </summary>
        private void AnimateFlame()
        {
            if (m_Flame == null) 
                return;

            // Perlin Noise pour un scintillement irrégulier (0..1)
            float noiseValue = Mathf.PerlinNoise(Time.time * m_FlameFlickerSpeed, 0f);

            // Remap dans la plage [FlameScaleMin..FlameScaleMax]
            float scaleMultiplier = Mathf.Lerp(m_FlameScaleRange.x, m_FlameScaleRange.y, noiseValue);

            // On applique ce scale sur l'axe Y (on conserve X et Z)
            Vector3 newScale = m_Flame.transform.localScale;
            // Scaling the stored base, not the current scale, keeps multipliers from compounding
            // frame after frame.
            newScale.y = m_FlameBaseScaleY * scaleMultiplier;
            m_Flame.transform.localScale = newScale;
        }
        

        /// <summary>
        /// Animation d'un léger effet de "pulsation" de couleur sur le halo.
        /// </summary>
        private void AnimateHalo()
        {
            if (m_Halo == null) 
                return;

            // Petit incrément de temps en fonction de la vitesse
            m_HaloPulseTime += Time.deltaTime * m_HaloPulseSpeed;

            // Sinus pour osciller entre 0 et 1
            float pulsePart = (Mathf.Sin(m_HaloPulseTime) + 1f) / 2f;

            // Interpolation entre 2 couleurs (min et max) selon la valeur de la vague
            m_Halo.color = Color.Lerp(m_HaloColorMin, m_HaloColorMax, pulsePart);
        }

        /// <summary>
        /// Animation de lévitation (oscillation verticale très légère).
        /// </summary>
        private void AnimateLevitation()
        {
            // On calcule un offset vertical (sinusoïdal)
            float floatOffset = Mathf.Sin(Time.time * m_FloatSpeed + m_FloatOffset) * m_FloatAmplitude;

            // On modifie la position Y en conservant la position initiale en base
            Vector3 newPos = m_InitialLocalPosition;
            newPos.y += floatOffset;

            transform.localPosition = newPos;
        }

        public void Fall()
        {
            // Must be set before the tweens start, or the next Update's levitation would fight
            // them.
            m_Fall = true;
            m_Flame.enabled = false;
            transform.DORotate(new Vector3(0, 0, Random.Range(-15f, 15f)), Random.Range(0.4f, 1f));
            // Drops to local y -10 with up to ±1 sideways drift over 1 to 2 s, tilting up to ±15
            // degrees.
            transform.DOLocalMove(new Vector3(Random.Range(-1f, 1f) + transform.localPosition.x, -10f, 0f), Random.Range(1f, 2f));
        }
    }
}
