/*
 * Simulates one debris fragment thrown in a random direction: the object moves by a velocity while
 * a particle sprite hops above its shadow, then fades out and is destroyed 2 to 4 s after Start.
 * Start picks the look and launch values and starts two coroutines. HandleBounces animates the hop
 * height and hands over to sliding through m_IsSliding, while Update moves the object and sets
 * shadow alpha and sorting order. Either the bounce loop or the slide check sets m_ShouldFall when
 * the probe at the shadow finds no collider, after which Update drops the piece straight down.
 */
using Sytavio.Core;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Sytavio.CHE
{
    public class DestructionParticle : MonoBehaviour
    {
        [SerializeField] private Vector2 m_InitialForce = new Vector2(3f, 3.9f);
        [SerializeField] private float m_Gravity = 9.81f;
        /// <summary>
        /// Multiplies the vertical launch speed after every landing; 0.5 halves it, so each hop
        /// peaks at a quarter of the previous height.
        /// </summary>
        [SerializeField] private float m_BounceDamping = 0.5f;
        /// <summary>
        /// Applied once per frame while sliding, so how fast the piece slows depends on the frame
        /// rate.
        /// </summary>
        [SerializeField] private float m_SlideFriction = 0.98f;
        [SerializeField] private float m_MinSlideSpeed = 0.1f;

        [SerializeField] private Transform m_TransformParticle;
        [SerializeField] private Transform m_TransformShadow;
        [SerializeField] private SpriteRenderer m_ShadowVisual;
        [SerializeField] private SpriteRenderer m_ParticleVisual;
        [SerializeField] private Sprite[] m_PossibleSprite;
        /// <summary>
        /// Indexed with the same random index as m_PossibleSprite, so this array needs at least as
        /// many entries.
        /// </summary>
        [SerializeField] private Sprite[] m_PossibleShadowSprite;

        [SerializeField] private bool m_DestroyEffect;
        [SerializeField] private bool m_ShouldFall;

        [Header("ORDER IN LAYER EFFECT")]
        [SerializeField] private int m_OrderInLayerParticle = 2;
        [SerializeField] private int m_OrderInLayerShadow = 1;
        [SerializeField] private int m_OffsetParticle;
        [SerializeField] private int m_OffsetShadow;


        private Vector2 m_Velocity;
        private float m_VerticalSpeed;
        private int m_BounceCount;
        private int m_MaxBounces;
        private bool m_IsSliding;

        void Start()
        {
            transform.localScale = Vector3.one * Random.Range(0.4f, 1f);

            // The integer Random.Range excludes its upper bound, so this yields a valid index; an
            // empty array throws on the next line.
            int particleSprite = Random.Range(0, m_PossibleSprite.Length);

            Sprite spriteToSet = m_PossibleSprite[particleSprite];
            Sprite spriteToSetShadow = m_PossibleShadowSprite[particleSprite];

            m_ParticleVisual.sprite = spriteToSet;
            m_ShadowVisual.sprite = spriteToSetShadow;

            // The integer overload gives whole degrees from 0 to 359. Particle and shadow share
            // the rotation so the shadow matches the sprite.
            Quaternion randomRotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
            m_TransformParticle.rotation = randomRotation;
            m_TransformShadow.rotation = randomRotation;

            // Gives 2, 3 or 4, because the upper bound is excluded.
            m_MaxBounces = Random.Range(2, 5);
            float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
            float speed = Random.Range(m_InitialForce.x, m_InitialForce.y);
            m_Velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * speed;
            // Only the vertical part of the launch feeds the hop. A throw straight up at speed 3
            // hops with speed 3, while a sideways throw at 0° gets 0, and HandleBounces then skips
            // the arc because neither loop condition holds.
            m_VerticalSpeed = Mathf.Abs(m_Velocity.y);

            StartCoroutine(HandleBounces());
            // The lifetime runs independently of the bounces, so a piece can fade mid-hop or
            // mid-slide.
            StartCoroutine(CO_DestroyEffect(Random.Range(2f, 4f)));
        }

        private IEnumerator CO_DestroyEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Stops ComputeShadowAlpha, which rewrites the shadow alpha every frame and would
            // otherwise override the fade.
            m_DestroyEffect = true;

            m_ShadowVisual.DOFade(0, 0.4f);
            m_ParticleVisual.DOFade(0, 0.4f);

            // 0.41 s lets both 0.4 s fades finish first.
            Destroy(gameObject, 0.41f);
        }

        void Update()
        {
            ComputeMovement();
            if (m_ShouldFall)
            {
                // While falling, the particle is drawn at order -1 and the shadow is hidden. The
                // early return keeps ComputeOrderInLayer from restoring the order.
                m_ParticleVisual.sortingOrder = -1;
                m_ShadowVisual.enabled = false;

                // Horizontal drift shrinks by 10% per frame until it is no more than 0.1 in size,
                // then stays constant.
                if(Mathf.Abs(m_Velocity.x) > 0.1f)
                    m_Velocity.x *= 0.9f;

                // The piece falls at a constant m_Gravity units per second rather than
                // accelerating.
                transform.position += (Vector3.down * m_Gravity + m_Velocity.x * Vector3.right) * Time.deltaTime;
                
                return;
            }
            
            
            if(!m_DestroyEffect)
                ComputeShadowAlpha();

            ComputeOrderInLayer();
        }

        private void ComputeOrderInLayer()
        {
            // A lower position on screen gives a larger offset and so a higher sorting order. For
            // example, a particle at y 1.5 gets offset 2 and order 2 + 2 = 4. At or below -2.5 no
            // branch matches, and the previous offset is kept.
            if (m_TransformParticle.position.y > 2.7f)
                m_OffsetParticle = 0;
            else if (m_TransformParticle.position.y > 2f)
                m_OffsetParticle = 1;
            else if (m_TransformParticle.position.y > 1f)
                m_OffsetParticle = 2;
            else if (m_TransformParticle.position.y > 0f)
                m_OffsetParticle = 3;
            else if(m_TransformParticle.position.y > -1f)
                m_OffsetParticle = 4;
            else if (m_TransformParticle.position.y > -2f)
                m_OffsetParticle = 5;
            else if (m_TransformParticle.position.y > -2.5f)
                m_OffsetParticle = 6;

            // The shadow gets its own band because during a hop the particle sits higher than it.
            // A shadow at y 0.5 gets offset 3 and order 1 + 3 = 4.
            if (m_TransformShadow.position.y > 2.7f)
                m_OffsetShadow = 0;
            else if (m_TransformShadow.position.y > 2f)
                m_OffsetShadow = 1;
            else if (m_TransformShadow.position.y > 1f)
                m_OffsetShadow = 2;
            else if (m_TransformShadow.position.y > 0f)
                m_OffsetShadow = 3;
            else if (m_TransformShadow.position.y > -1f)
                m_OffsetShadow = 4;
            else if (m_TransformShadow.position.y > -2f)
                m_OffsetShadow = 5;
            else if (m_TransformShadow.position.y > -2.5f)
                m_OffsetShadow = 6;

            m_ParticleVisual.sortingOrder = m_OrderInLayerParticle + m_OffsetParticle;
            m_ShadowVisual.sortingOrder = m_OrderInLayerShadow + m_OffsetShadow;
        }

        private void ComputeMovement()
        {
            if (m_ShouldFall)
                return;
            
            // Sliding starts only after HandleBounces finishes its last bounce.
            if (m_IsSliding)
            {
                m_Velocity *= m_SlideFriction;
                // Once slow enough, the piece stops and the particle snaps onto the shadow,
                // removing any height left over from the last landing.
                if (m_Velocity.magnitude < m_MinSlideSpeed)
                {
                    m_Velocity = Vector2.zero;
                    m_IsSliding = false;
                    m_TransformParticle.position = m_TransformShadow.position;
                }

                // Probes at the shadow's position with distance 20 and layer mask 64. With no
                // collider found, the piece starts to fall. This check runs only while sliding.
                RaycastHit2D raycastHit = Physics2D.Raycast(m_TransformShadow.position, Vector3.forward, 20, 64);

                if (!raycastHit.collider)
                {
                    m_ShouldFall = true;
                }

            }
            // Velocity is applied during the hops as well, so the piece travels while bouncing.
            Vector3 newPosition = transform.position + new Vector3(m_Velocity.x, m_Velocity.y, 0) * Time.deltaTime;
            transform.position = newPosition;
        }

        private void ComputeShadowAlpha()
        {
            RaycastHit2D raycastHit = Physics2D.Raycast(m_TransformShadow.position, Vector3.forward, 20, 64);

            if (!raycastHit.collider)
            {
                m_ShadowVisual.enabled = false;
                return;
            }
            else m_ShadowVisual.enabled = true;

            float distance = Vector2.Distance(m_TransformParticle.position, m_TransformShadow.position);
            // Lerp clamps its factor to 0..1. The particle on its shadow gives alpha 0.8, 0.5
            // units apart gives 0.55, and one unit or more gives 0.3.
            float value = Mathf.Lerp(0.8f, 0.3f, distance);
            Color newAlpha = m_ShadowVisual.color;
            newAlpha.a = value;
            m_ShadowVisual.color = newAlpha;
        }

        private IEnumerator HandleBounces()
        {
            while (m_BounceCount < m_MaxBounces)
            {
                float height = 0f;
                // Each hop is measured from the shadow's local height, so the particle lands back
                // level with its shadow.
                float initialHeight = m_ShadowVisual.transform.localPosition.y;
                float bounceSpeed = m_VerticalSpeed;

                // Runs while rising or above ground, and ends on the first frame the height drops
                // to zero or below. With vertical speed 3 and gravity 9.81, a hop lasts about 0.61
                // s and peaks near 3 × 0.46 ≈ 1.38 units, where the factor 3 scales the height.
                while (bounceSpeed > 0 || height > 0)
                {
                    bounceSpeed -= m_Gravity * Time.deltaTime;
                    height += bounceSpeed * Time.deltaTime * 3f;

                    m_TransformParticle.localPosition = new Vector3(
                        m_TransformParticle.localPosition.x,
                        initialHeight + height,
                        m_TransformParticle.localPosition.z);

                    yield return null;
                }

                // Checked at each landing: no collider means the bounces end and Update takes over
                // with the fall.
                RaycastHit2D raycastHit2D = Physics2D.Raycast(m_TransformShadow.position, Vector3.forward, 20, 64);
                if (!raycastHit2D.collider)
                {
                    m_ShouldFall = true;
                    yield break;
                }
                m_BounceCount++;
                // Each landing sets a new rotation, shared by particle and shadow.
                Quaternion newRotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
                m_TransformParticle.rotation = newRotation;
                m_TransformShadow.rotation = newRotation;

                m_VerticalSpeed *= m_BounceDamping;

                // After the final landing the piece switches to sliding, which ComputeMovement
                // handles from the next frame.
                if (m_BounceCount == m_MaxBounces)
                {
                    m_IsSliding = true;
                    yield break;
                }
            }
        }
    }
}
