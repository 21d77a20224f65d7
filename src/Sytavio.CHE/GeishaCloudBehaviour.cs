/*
 * Drifts a cloud sideways once it is tied to a boss and lifts it away when that boss dies.
 * Initialize hooks Hide to the boss's OnDie event and enables movement a second later, and
 * OnDestroy unhooks it.
 */
using ChocDino.UIFX;
using DG.Tweening;
using UnityEngine;

namespace Sytavio.CHE
{
    public class GeishaCloudBehaviour : MonoBehaviour
    {
        [SerializeField] UnityEngine.Transform m_Lightning;
        
        [SerializeField]
        GeishaBossBehaviour m_Geisha;

        [SerializeField]
        private bool m_CanMove;

        [SerializeField]
        private float m_Speed = 4f;

        public void Initialize (GeishaBossBehaviour geisha)
        {
            m_Geisha = geisha;
            m_Geisha.OnDie += Hide;
            // Invoke looks the method up by name, so renaming CanMove would leave the cloud
            // standing still.
            Invoke("CanMove", 1f);
        }
        
        private void OnDestroy()
        {
            if (m_Geisha)
            {
                m_Geisha.OnDie-= Hide;
            }
        }

        private void Hide()
        {
            m_CanMove = false;
            // The random delay of up to 0.5 seconds staggers clouds that hide together, and the
            // tween lifts each one 10 local units in one second.
            transform.DOLocalMove(transform.localPosition + Vector3.up * 10f, 1f).SetEase(Ease.InBack).SetDelay(Random.Range(0f, 0.5f));
        }

        private void CanMove()
        {
            m_CanMove = true;
        }

        void ShowLightning()
        {
            m_Lightning.DOKill();
            m_Lightning.DOScaleY(1f, 0.3f).SetEase(Ease.OutBack);
            m_Lightning.DOScaleY(0f, 0.3f).SetEase(Ease.InBack).SetDelay(2f);
        }

        void Update()
        {
            if (!m_CanMove)
                return;
            
            transform.position += Vector3.right * Time.deltaTime * m_Speed;
            if(transform.position.x < -20f) 
                Destroy(gameObject);
        }
    }
}
