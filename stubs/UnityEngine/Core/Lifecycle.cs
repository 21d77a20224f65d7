// Stand-in for Unity's native object registry and message dispatch (engine not available here): Awake/OnEnable/Start/Update/OnDisable/OnDestroy found by reflection, deferred destroys, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<MonoBehaviour> s_PendingStarts = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool s_Deferring;

        #region Registry

        public static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        public static List<GameObject> SceneObjects()
        {
            List<GameObject> result = new List<GameObject>(s_GameObjects.Count);
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.m_Destroyed && !go.IsPrefab)
                {
                    result.Add(go);
                }
            }
            return result;
        }

        public static int RootIndex(Transform transform)
        {
            int index = 0;
            foreach (GameObject go in s_GameObjects)
            {
                Transform t = go.transform;
                if (t == transform)
                {
                    return index;
                }
                if (!go.m_Destroyed && t.m_Parent == null)
                {
                    index++;
                }
            }
            return 0;
        }

        public static List<Object> FindAll(Type type, bool includeInactive, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject asset in s_ScriptableObjects)
                {
                    if (!asset.m_Destroyed && type.IsInstanceOfType(asset))
                    {
                        result.Add(asset);
                    }
                }
                return result;
            }
            foreach (GameObject go in s_GameObjects)
            {
                if (go.m_Destroyed || go.IsPrefab || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    result.Add(go);
                }
                else
                {
                    foreach (Component component in go.m_Components)
                    {
                        if (!component.m_Destroyed && type.IsInstanceOfType(component))
                        {
                            result.Add(component);
                        }
                    }
                }
                if (firstOnly && result.Count > 0)
                {
                    break;
                }
            }
            return result;
        }

        public static void ScriptableObjectCreated(ScriptableObject asset)
        {
            s_ScriptableObjects.Add(asset);
            Call(asset, "Awake");
            Call(asset, "OnEnable");
        }

        #endregion

        #region Activation

        public static void RefreshActive(GameObject go)
        {
            if (go.m_Destroyed || s_Deferring)
            {
                return;
            }
            // As Unity does, the whole hierarchy turns active (or inactive) before its components hear of it, parents first.
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            List<GameObject> changed = tree.FindAll(node => node.activeInHierarchy != node.m_LiveActive);
            changed.ForEach(node => node.m_LiveActive = !node.m_LiveActive);
            foreach (GameObject node in changed)
            {
                foreach (Component component in node.m_Components.ToArray())
                {
                    if (component.m_Destroyed)
                    {
                        continue;
                    }
                    if (node.m_LiveActive)
                    {
                        component.OnBecameActive();
                    }
                    else
                    {
                        component.OnBecameInactive();
                    }
                }
            }
        }

        public static void ActivateScene()
        {
            s_Deferring = false;
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.transform.m_Parent == null)
                {
                    RefreshActive(go);
                }
            }
        }

        public static void ComponentAdded(Component component)
        {
            if (component.m_GameObject.m_LiveActive)
            {
                component.OnBecameActive();
            }
        }

        public static void Awake(MonoBehaviour behaviour)
        {
            s_Behaviours.Add(behaviour);
            Call(behaviour, "Awake");
        }

        public static void BehaviourEnabled(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mono)
            {
                Call(mono, "OnEnable");
                if (!mono.m_Started && !mono.m_StartQueued && mono.m_EnabledState)
                {
                    mono.m_StartQueued = true;
                    s_PendingStarts.Add(mono);
                }
            }
        }

        public static void BehaviourDisabled(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mono)
            {
                Call(mono, "OnDisable");
            }
        }

        #endregion

        #region Frame

        public static void RunStarts()
        {
            while (s_PendingStarts.Count > 0)
            {
                MonoBehaviour[] pending = s_PendingStarts.ToArray();
                s_PendingStarts.Clear();
                foreach (MonoBehaviour behaviour in pending)
                {
                    behaviour.m_StartQueued = false;
                    if (behaviour.m_Destroyed || behaviour.m_Started || !behaviour.m_EnabledState)
                    {
                        continue;
                    }
                    behaviour.m_Started = true;
                    if (Call(behaviour, "Start") is System.Collections.IEnumerator routine && !behaviour.m_Destroyed && behaviour.m_GameObject.m_LiveActive)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
        }

        public static void RunUpdate(string message)
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (behaviour.m_Started && behaviour.m_EnabledState && !behaviour.m_Destroyed)
                {
                    MethodInfo method = Find(behaviour.GetType(), message, 0);
                    if (method != null)
                    {
                        Invoke(method, behaviour, null);
                    }
                }
            }
        }

        public static void SendToAll(string message)
        {
            foreach (MonoBehaviour behaviour in s_Behaviours.ToArray())
            {
                if (!behaviour.m_Destroyed)
                {
                    Call(behaviour, message);
                }
            }
        }

        #endregion

        #region Messages

        public static MethodInfo Find(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            if (s_Methods.TryGetValue(key, out MethodInfo method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(k_Flags))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length == parameterCount && !candidate.IsGenericMethodDefinition)
                    {
                        method = candidate;
                        break;
                    }
                }
                if (method != null)
                {
                    break;
                }
            }
            s_Methods[key] = method;
            return method;
        }

        public static object Call(Object target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, 0);
            return method == null ? null : Invoke(method, target, null);
        }

        public static bool CallMessage(MonoBehaviour target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (method == null)
            {
                return false;
            }
            Invoke(method, target, method.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        public static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        #endregion

        #region Destroy

        public static void QueueDestroy(Object obj, double time)
        {
            s_PendingDestroys.Add(new KeyValuePair<Object, double>(obj, time));
        }

        public static void ProcessDestroys()
        {
            if (s_PendingDestroys.Count == 0)
            {
                return;
            }
            List<KeyValuePair<Object, double>> due = s_PendingDestroys.FindAll(p => p.Value <= Time.s_Time);
            s_PendingDestroys.RemoveAll(p => p.Value <= Time.s_Time);
            foreach (KeyValuePair<Object, double> pair in due)
            {
                if (!pair.Key.m_Destroyed)
                {
                    DestroyNow(pair.Key);
                }
            }
        }

        public static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                // Given a Transform, this stub destroys the Transform's whole GameObject. Unity's
                // Destroy refuses to destroy a Transform component and logs an error instead.
                case Transform transform:
                    DestroyGameObject(transform.m_GameObject);
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                case ScriptableObject asset:
                    Call(asset, "OnDisable");
                    Call(asset, "OnDestroy");
                    asset.m_Destroyed = true;
                    s_ScriptableObjects.Remove(asset);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour behaviour)
            {
                behaviour.DisableNow();
            }
            if (component is MonoBehaviour mono)
            {
                Coroutines.StopAll(mono);
                Invokes.Cancel(mono, null);
                if (mono.m_Awoken)
                {
                    Call(mono, "OnDestroy");
                }
            }
            component.m_Destroyed = true;
            component.m_GameObject.m_Components.Remove(component);
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject node in tree)
            {
                if (node.m_LiveActive)
                {
                    node.m_LiveActive = false;
                    foreach (Component component in node.m_Components.ToArray())
                    {
                        component.OnBecameInactive();
                    }
                }
            }
            foreach (GameObject node in tree)
            {
                foreach (Component component in node.m_Components.ToArray())
                {
                    if (component is MonoBehaviour mono)
                    {
                        Coroutines.StopAll(mono);
                        Invokes.Cancel(mono, null);
                        if (mono.m_Awoken && !mono.m_Destroyed)
                        {
                            Call(mono, "OnDestroy");
                        }
                    }
                }
            }
            foreach (GameObject node in tree)
            {
                foreach (Component component in node.m_Components)
                {
                    component.m_Destroyed = true;
                }
                node.m_Destroyed = true;
            }
            Transform transform = go.transform;
            transform.m_Parent?.m_Children.Remove(transform);
            transform.m_Parent = null;
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                Collect(child.m_GameObject, tree);
            }
        }

        public static void DestroySceneObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_IsPrefab)
                {
                    DestroyGameObject(go);
                }
            }
        }

        public static void Reset()
        {
            s_Deferring = false;
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_ScriptableObjects.Clear();
            s_PendingStarts.Clear();
            s_PendingDestroys.Clear();
        }

        #endregion
    }
}
