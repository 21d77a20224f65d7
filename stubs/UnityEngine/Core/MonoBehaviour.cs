// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here): lifecycle messages by reflection, coroutines, Invoke timers.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_StartQueued;

        internal override void OnBecameActive()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Lifecycle.Awake(this);
                if (m_Destroyed || !m_GameObject.m_LiveActive)
                {
                    return;
                }
            }
            base.OnBecameActive();
        }

        internal override void OnBecameInactive()
        {
            base.OnBecameInactive();
            Coroutines.StopAll(this);
        }

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        #endregion

        #region Invoke

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }

        #endregion
    }
}
