// Stand-in for Unity's message calls to scripts (engine not available here): finds a method by name on each MonoBehaviour of an object,
// at any access level, with no parameter or one that takes the argument, and calls it; an exception is logged and the others still run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ScriptMessages
    {
        private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = Find(behaviour.GetType(), message);
                if (method == null || behaviour == null)
                {
                    continue;
                }
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
                try
                {
                    method.Invoke(behaviour, arguments);
                }
                catch (TargetInvocationException exception)
                {
                    Debug.LogException(exception.InnerException);
                }
            }
        }

        private static MethodInfo Find(Type type, string message)
        {
            if (s_Cache.TryGetValue((type, message), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type current = type; current != null && found == null; current = current.BaseType)
            {
                foreach (MethodInfo method in current.GetMethods(k_Flags))
                {
                    if (method.Name == message && method.GetParameters().Length <= 1)
                    {
                        found = method;
                        break;
                    }
                }
            }
            s_Cache[(type, message)] = found;
            return found;
        }
    }
}
