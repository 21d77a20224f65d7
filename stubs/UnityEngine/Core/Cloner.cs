// Stand-in for Unity's Object.Instantiate (engine not available here): clones a hierarchy, copies serialized fields, remaps references into the clone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, worldPositionStays, position, rotation, null);
                case Component component:
                    Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                    CloneGameObject(component.gameObject, parent, worldPositionStays, position, rotation, map);
                    return map[component];
                case ScriptableObject asset:
                    ScriptableObject assetCopy = (ScriptableObject)SerializedFields.CreateRaw(asset.GetType());
                    SerializedFields.CopyObject(asset, assetCopy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { asset, assetCopy } });
                    SerializedFields.FillNulls(assetCopy);
                    assetCopy.name = asset.name + "(Clone)";
                    Lifecycle.ScriptableObjectCreated(assetCopy);
                    return assetCopy;
                default:
                    Object copy = (Object)SerializedFields.CreateRaw(original.GetType());
                    SerializedFields.CopyObject(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { { original, copy } });
                    copy.name = original.name + "(Clone)";
                    return copy;
            }
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation, Dictionary<Object, Object> map)
        {
            map ??= new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(original, null, map, pairs);
            clone.name = original.name + "(Clone)";
            clone.SetActiveSilently(false);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                SerializedFields.CopyObject(pair.Key, pair.Value, map);
                SerializedFields.FillNulls(pair.Value);
            }
            Transform transform = clone.transform;
            Transform source = original.transform;
            if (parent != null)
            {
                transform.m_Parent = parent;
                parent.m_Children.Add(transform);
            }
            if (position.HasValue)
            {
                transform.position = position.Value;
                transform.rotation = rotation.Value;
            }
            else if (parent == null || worldPositionStays)
            {
                transform.position = source.position;
                transform.rotation = source.rotation;
            }
            clone.SetActiveSilently(original.activeSelf);
            Lifecycle.RefreshActive(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.m_LiveActive = false;
            go.SetActiveSilently(parent != null && source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            Transform transform = go.transform;
            transform.CopyLocalFrom(source.transform);
            if (transform is RectTransform rect)
            {
                rect.CopyRectFrom((RectTransform)source.transform);
            }
            if (parent != null)
            {
                transform.m_Parent = parent;
                parent.m_Children.Add(transform);
            }
            map[source] = go;
            map[source.transform] = transform;
            foreach (Component component in source.m_Components)
            {
                if (component is Transform || component.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)SerializedFields.CreateRaw(component.GetType());
                go.AttachComponent(copy);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).m_Enabled = behaviour.m_Enabled;
                }
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.m_GameObject, transform, map, pairs);
            }
            return go;
        }
    }
}
