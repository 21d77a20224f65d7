// Stand-in for Unity's UnityEngine.Events.UnityEvent (engine not available here): listeners added, removed and invoked in order, and cloned by Instantiate as persistent calls are.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal readonly List<Delegate> m_Listeners = new List<Delegate>();

        // Instantiate: the listeners come along as Unity's persistent calls do, those on an object of the original on the clone's own.
        internal void CopyListeners(UnityEventBase source, Dictionary<Object, Object> map)
        {
            foreach (Delegate listener in source.m_Listeners)
            {
                m_Listeners.Add(listener.Target is Object target && map.TryGetValue(target, out Object mapped)
                    ? Delegate.CreateDelegate(listener.GetType(), mapped, listener.Method) : listener);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate listener in m_Listeners.ToArray())
            {
                ((UnityAction)listener)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_Listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in m_Listeners.ToArray())
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }
}
