/*
 * Shared lifecycle of the gambit unlockers: Start runs a coroutine that destroys the object in
 * demo mode or when m_GambitId is already unlocked, and otherwise subscribes through the subclass
 * hook. OnDestroy undoes that subscription.
 */
using System.Collections;
using Sytavio.Core;
using UnityEngine;

namespace Sytavio.CHE
{
    public abstract class BaseGambitUnlocker : MonoBehaviour
    {
        #region -                   MEMBER

        [SerializeField] protected string m_GambitId = "";
        /// <summary>
        /// Set just before SubscribeToEvent, so OnDestroy only unsubscribes objects that actually
        /// subscribed, not those destroyed during initialization.
        /// </summary>
        [SerializeField] protected bool m_Subscribed;

        protected abstract void SubscribeToEvent();
        protected abstract void UnSubscribeToEvent();
        
        #endregion

        #region -                   UNITY

        private void Start()
        {
            StartCoroutine(CO_Initialize());
        }

        private IEnumerator CO_Initialize()
        {
            if (GameManager.Instance.Demo)
            {
                Destroy(gameObject);
                yield break;
            }
            
            // The unlocked check and the subscription run 0.2 seconds after Start rather than
            // inside it.
            yield return new WaitForSeconds(.2f);
            
            if (GambitUnlockManager.Instance.IsUnlocked(m_GambitId))
            {
                Destroy(gameObject);
                yield break;
            }

            m_Subscribed = true;
            SubscribeToEvent();
        }

        private void OnDestroy()
        {
            if (m_Subscribed) UnSubscribeToEvent();
        }

        #endregion
        
        #region -                   FUNCTION

        /// <summary>
        /// Shared ending for subclasses: records the unlock, then destroys the object so OnDestroy
        /// unsubscribes.
        /// </summary>
        protected void Unlock()
        {
            GambitUnlockManager.Instance.UnlockGambit(m_GambitId);
            Destroy(gameObject);
        }
        
        #endregion
    }
}
