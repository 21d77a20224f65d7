// Stand-in for Unity's UnityEngine.GameObject (engine not available here): name, tag, layer, active state, components, Find.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's components in attach order with its transform first. GetComponent
    /// queries are answered by walking that list and the transform tree, skipping components
    /// flagged destroyed. Active state combines the object's own flag with every ancestor's, and
    /// Lifecycle is told whenever the flag changes.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private Transform m_Transform;
        private bool m_ActiveSelf = true;
        internal bool m_LiveActive;
        internal bool m_IsPrefab;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Array.Empty<Type>())
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Lifecycle.Register(this);
            m_LiveActive = !Lifecycle.s_Deferring && activeInHierarchy;
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed)
                {
                    return false;
                }
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    GameObject go = t.m_GameObject;
                    if (!go.m_ActiveSelf || go.m_IsPrefab)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsPrefab
        {
            get { return m_Transform.root.m_GameObject.m_IsPrefab; }
        }

        /// <summary>
        /// Prefab marking exists only in this stub. A marked object and everything under it report
        /// activeInHierarchy false, so their components stay dormant while the object serves as an
        /// Instantiate source.
        /// </summary>
        public void MarkAsPrefab()
        {
            m_IsPrefab = true;
            Lifecycle.RefreshActive(this);
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Lifecycle.RefreshActive(this);
        }

        internal void SetActiveSilently(bool value)
        {
            m_ActiveSelf = value;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// RequireComponent dependencies are added as in Unity, but DisallowMultipleComponent is
        /// not checked here, so the same type can be added more than once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return m_Transform;
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            SerializedFields.FillNulls(component);
            Lifecycle.ComponentAdded(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_GameObject = this;
            replacement.CopyLocalFrom(old);
            replacement.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int index = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[index] = replacement;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = replacement;
                replacement.m_Children.Add(child);
            }
            old.m_Children.Clear();
            m_Components[m_Components.IndexOf(old)] = replacement;
            m_Transform = replacement;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && component is T match)
                {
                    result.Add(match);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        private Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                Component own = GetComponent(type);
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                Component found = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        private void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            if (includeInactive || activeInHierarchy)
            {
                foreach (Component component in m_Components)
                {
                    if (!component.m_Destroyed && component is T match)
                    {
                        results.Add(match);
                    }
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.GetComponentsInChildren(includeInactive, results);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T), false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        private Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (includeInactive || go.activeInHierarchy)
                {
                    Component found = go.GetComponent(type);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in m_Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.m_Destroyed)
                {
                    received |= Lifecycle.CallMessage(behaviour, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        #endregion

        #region Find

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Lifecycle.SceneObjects())
            {
                if (go.activeInHierarchy && (go.name == name || (name.Contains('/') && PathMatches(go, name))))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool PathMatches(GameObject go, string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            Transform t = go.m_Transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.m_GameObject.name != parts[i])
                {
                    return false;
                }
                t = t.m_Parent;
            }
            return !path.StartsWith("/") || t == null;
        }

        #endregion
    }
}
