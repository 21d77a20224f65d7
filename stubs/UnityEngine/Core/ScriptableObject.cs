// Stand-in for Unity's UnityEngine.ScriptableObject (engine not available here): data assets made with CreateInstance, serialized fields never null, Awake/OnEnable on creation.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.FillNulls(instance);
            Lifecycle.ScriptableObjectCreated(instance);
            return instance;
        }
    }
}
