// Stand-in for Unity's UnityEngine.AsyncOperation and ResourceRequest (engine not available here): finished operations a coroutine can wait on, telling their completed handlers.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private Action<AsyncOperation> m_Completed;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) value(this);
                else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            m_IsDone = true;
            m_Completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get { return m_Asset; }
        }
    }
}
