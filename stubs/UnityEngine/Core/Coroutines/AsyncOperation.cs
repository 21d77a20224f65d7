// Stand-in for Unity's UnityEngine.AsyncOperation and ResourceRequest (engine not available here): finished operations a coroutine can wait on.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        internal void Complete()
        {
            m_IsDone = true;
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
