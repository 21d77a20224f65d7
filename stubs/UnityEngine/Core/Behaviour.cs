// Stand-in for Unity's UnityEngine.Behaviour (engine not available here): the enabled flag with OnEnable/OnDisable, isActiveAndEnabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_EnabledState;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.m_LiveActive)
                {
                    if (value)
                    {
                        OnBecameActive();
                    }
                    else
                    {
                        DisableNow();
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_EnabledState && !m_Destroyed; }
        }

        internal override void OnBecameActive()
        {
            if (m_Enabled && !m_EnabledState)
            {
                m_EnabledState = true;
                Lifecycle.BehaviourEnabled(this);
            }
        }

        internal override void OnBecameInactive()
        {
            DisableNow();
        }

        internal void DisableNow()
        {
            if (m_EnabledState)
            {
                m_EnabledState = false;
                Lifecycle.BehaviourDisabled(this);
            }
        }
    }
}
