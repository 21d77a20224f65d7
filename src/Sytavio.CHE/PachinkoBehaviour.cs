/*
 * Runs a pachinko launcher. A token swings left and right between two anchors until the player
 * presses the button, which lets physics drop it. Hit events then kick the launched token sideways
 * and shake the board. Initialize must run before PressButton, because it creates the token and
 * stores its Rigidbody2D. The swing timer is shared across tokens, so each new token spawns where
 * the last swing stopped.
 */
using Sytavio.Audio;
using Sytavio.Module.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Sytavio.CHE
{
    public class PachinkoBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform m_Left;
        [SerializeField] private Transform m_Right;
        [SerializeField] private Transform m_Parent;

        [SerializeField] private bool m_Launched;

        [SerializeField] private GameObject m_TokenInstance;
        [SerializeField] private GameObject m_TokenPrefab;

        [SerializeField] private float m_PunchPower = 10f;
        [SerializeField] private float m_PunchForce = 10f;

        [SerializeField] private float m_PingPongSpeed = 2f;

        [SerializeField] private Transform m_PachinkoParent;
        [SerializeField] private Transform m_PachinkoLeftPosition;
        [SerializeField] private Transform m_PachinkoRightPosition;

        [SerializeField] private ParticleSystem m_Hit_Left;
        [SerializeField] private ParticleSystem m_Hit_Right;

        private Rigidbody2D m_Rigidbody2D;
        
        private float m_Timer;
        private bool m_Ready;

        private void OnEnable()
        {
            int wavesMimimum = 5;
            int maxSizing = 5;
            // Scales the board with wave progress. For example, wave 10 gives 10/5 = 2, then 2/4 =
            // 0.5 and a scale of 1.75. Wave 20 or later clamps to 4/4 = 1, giving a scale of 2.
            float lerp = Mathf.Clamp((Sytavio.Core.DataManager.Instance.Data.CurrentWave / wavesMimimum), 0, maxSizing - 1) / (float)(maxSizing - 1);
            transform.localScale = Vector3.Lerp(Vector3.one * 1.5f, Vector3.one * 2f, lerp);
        }

        [ContextMenu("INITIALIZE")]
        public void Initialize()
        {
            // Removes any earlier token so that only one token exists at a time.
            if (m_TokenInstance)
                Destroy(m_TokenInstance);
            
            m_Launched = false;
            
            // Uses the same timer as MoveTokenPingPong, so the new token appears where the swing
            // is now, without jumping.
            float lerp = Mathf.PingPong(m_Timer, 1);
            m_TokenInstance = Instantiate(m_TokenPrefab, 
                Vector3.Lerp(m_Left.position, 
                    m_Right.position, lerp),
                Quaternion.identity,
                m_Parent);

            m_TokenInstance.transform.localScale = Vector3.zero;
            // The token grows from zero to half size over 0.4 s. Ready fires only when the tween
            // finishes, so Update starts swinging it only after it has appeared.
            m_TokenInstance.transform.DOScale(Vector3.one * .5f, .4f).SetEase(Ease.OutBack).OnComplete(Ready);

            m_Rigidbody2D = m_TokenInstance.GetComponent<Rigidbody2D>();
            // Kinematic while swinging, so gravity and collisions do not move it before launch.
            m_Rigidbody2D.isKinematic = true;
        }

        private void OnDisable()
        {
            if (m_TokenInstance)
                Destroy(m_TokenInstance);
        }

        private void Ready()
        {
            m_Ready = true;
        }

        [ContextMenu("LAUNCH")]
        public void PressButton()
        {
            AudioManager.Play(AudioEvents.BigButton, pitch: UnityEngine.Random.Range(.9f, 1.1f));
            // Clearing m_Ready and setting m_Launched stops Update from moving the token. Turning
            // off kinematic hands the token to physics.
            m_Ready = false;
            m_Launched = true;
            m_Rigidbody2D.isKinematic = false;
        }

        private void Update()
        {
            // Each guard stops the swing: after launch, during the spawn tween, or when no token
            // exists.
            if (m_Launched)
                return;

            if (!m_Ready)
                return;
            
            if (m_TokenInstance == null)
                return;
            
            MoveTokenPingPong();
        }

        private void MoveTokenPingPong()
        {
            // PingPong(t, 1) rises from 0 to 1 and falls back again. At speed 2, one sweep from
            // the left anchor to the right takes 0.5 s.
            m_Timer += Time.deltaTime * m_PingPongSpeed;

            float lerp = Mathf.PingPong(m_Timer, 1);
            m_TokenInstance.transform.position = Vector3.Lerp(m_Left.position, m_Right.position, lerp);
        }

        public void HitLeft()
        {
            // Kills any running board tweens so that quick repeated hits do not stack their
            // movement.
            m_PachinkoParent.DOKill();

            m_Hit_Left.Play();
            if (m_Rigidbody2D != null)
            {
                // Force is applied only after launch, so a hit cannot push the token while it is
                // still swinging.
                if (m_Launched)
                    m_Rigidbody2D.AddForce(Vector2.left * m_PunchForce, ForceMode2D.Impulse);
            }
            
            m_PachinkoParent.DOLocalMove(m_PachinkoLeftPosition.localPosition, .1f);
            // The board moves to the left position in 0.1 s and returns to origin after a 0.2 s
            // delay. The punch runs on top of both moves.
            m_PachinkoParent.DOLocalMove(Vector2.zero, .1f).SetDelay(.2f);
            m_PachinkoParent.DOPunchPosition(new Vector3(-1f, .2f, 1) * m_PunchPower, .2f, 100);
        }
        
        public void HitRight()
        {
            // Mirrors HitLeft, using the right-side particle, force direction and position.
            m_PachinkoParent.DOKill();

            m_Hit_Right.Play();
            if (m_Rigidbody2D != null)
            {
                if (m_Launched)
                    m_Rigidbody2D.AddForce(Vector2.right  * m_PunchForce, ForceMode2D.Impulse);
            }

            m_PachinkoParent.DOLocalMove(m_PachinkoRightPosition.localPosition, .1f);
            m_PachinkoParent.DOLocalMove(Vector2.zero, .1f).SetDelay(.2f);
            m_PachinkoParent.DOPunchPosition(new Vector3(1f, .2f, 1) * m_PunchPower, .2f, 100);
        }
    }
}
