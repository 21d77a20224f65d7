// Stand-in for Unity's coroutine scheduler (engine not available here): steps coroutines on yield null, WaitForSeconds, end of frame, fixed steps, nested enumerators and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static bool s_InEndOfFrame;
        private static long s_FixedSteps;

        /// <summary>
        /// A null routine gives null here, whereas Unity's StartCoroutine throws a
        /// NullReferenceException for a null routine.
        /// </summary>
        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_Destroyed || !owner.m_GameObject.m_LiveActive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            s_Running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        public static void Stop(MonoBehaviour owner, Coroutine coroutine)
        {
            if (coroutine != null && coroutine.m_Owner == owner)
            {
                coroutine.m_Done = true;
            }
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in s_Running)
            {
                if (coroutine.m_Owner == owner && coroutine.m_Routine == routine)
                {
                    coroutine.m_Done = true;
                }
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Running)
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    coroutine.m_Done = true;
                }
            }
        }

        public static void Clear()
        {
            foreach (Coroutine coroutine in s_Running)
            {
                coroutine.m_Done = true;
            }
            s_Running.Clear();
        }

        public static void RunFixed()
        {
            s_FixedSteps++;
            Run(c => c.m_Waiting is WaitForFixedUpdate && s_FixedSteps > c.m_WaitUntil);
        }

        public static void RunFrame()
        {
            Run(IsReadyInFrame);
        }

        public static void RunEndOfFrame()
        {
            s_InEndOfFrame = true;
            Run(c => c.m_Waiting is WaitForEndOfFrame && Time.frameCount > c.m_WaitFrame);
            s_InEndOfFrame = false;
        }

        private static bool IsReadyInFrame(Coroutine c)
        {
            switch (c.m_Waiting)
            {
                case null:
                    return Time.frameCount > c.m_WaitFrame;
                case WaitForSeconds _:
                    return Time.frameCount > c.m_WaitFrame && Time.s_Time >= c.m_WaitUntil;
                case Coroutine other:
                    return other.m_Done;
                case AsyncOperation operation:
                    return operation.isDone && Time.frameCount > c.m_WaitFrame;
                default:
                    return false;
            }
        }

        private static void Run(Predicate<Coroutine> ready)
        {
            s_Running.RemoveAll(c => c.m_Done);
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (coroutine.m_Done)
                {
                    continue;
                }
                if (coroutine.m_Owner.m_Destroyed || !coroutine.m_Owner.m_GameObject.m_LiveActive)
                {
                    coroutine.m_Done = true;
                    continue;
                }
                if (ready(coroutine))
                {
                    coroutine.m_Waiting = null;
                    Advance(coroutine);
                }
            }
        }

        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine waiter in s_Running.ToArray())
            {
                if (waiter.m_Waiting == finished && !waiter.m_Done)
                {
                    waiter.m_Waiting = null;
                    Advance(waiter);
                }
            }
        }

        private static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0)
                {
                    c.m_Done = true;
                    ResumeWaiters(c);
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                c.m_WaitFrame = Time.frameCount;
                switch (yielded)
                {
                    case WaitForSeconds wait:
                        c.m_Waiting = wait;
                        c.m_WaitUntil = Time.s_Time + wait.m_Seconds;
                        return;
                    case WaitForEndOfFrame wait:
                        c.m_Waiting = wait;
                        c.m_WaitFrame = s_InEndOfFrame ? Time.frameCount : Time.frameCount - 1;
                        return;
                    case WaitForFixedUpdate wait:
                        c.m_Waiting = wait;
                        c.m_WaitUntil = s_FixedSteps;
                        return;
                    case Coroutine other:
                        if (other.m_Done)
                        {
                            continue;
                        }
                        c.m_Waiting = other;
                        return;
                    case AsyncOperation operation:
                        c.m_Waiting = operation;
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    default:
                        c.m_Waiting = null;
                        return;
                }
            }
        }
    }
}
