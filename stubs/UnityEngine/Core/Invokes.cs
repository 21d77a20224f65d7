// Stand-in for Unity's MonoBehaviour.Invoke timers (engine not available here): methods called by name after scaled time, once or repeating.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Repeat;
            public bool Cancelled;
        }

        private static readonly List<Entry> s_Entries = new List<Entry>();

        public static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Entries.Add(new Entry { Owner = owner, Method = method, Time = UnityEngine.Time.s_Time + time, Repeat = repeat });
        }

        public static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry entry in s_Entries)
            {
                if (ReferenceEquals(entry.Owner, owner) && (method == null || entry.Method == method))
                {
                    entry.Cancelled = true;
                }
            }
        }

        public static void Clear()
        {
            s_Entries.Clear();
        }

        public static void Run()
        {
            s_Entries.RemoveAll(e => e.Cancelled || e.Owner.m_Destroyed);
            foreach (Entry entry in s_Entries.ToArray())
            {
                if (entry.Cancelled || entry.Owner.m_Destroyed || entry.Time > UnityEngine.Time.s_Time)
                {
                    continue;
                }
                if (entry.Repeat > 0f)
                {
                    entry.Time += entry.Repeat;
                }
                else
                {
                    entry.Cancelled = true;
                }
                MethodInfo method = Lifecycle.Find(entry.Owner.GetType(), entry.Method, 0);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
                    continue;
                }
                Lifecycle.Invoke(method, entry.Owner, null);
            }
        }
    }
}
