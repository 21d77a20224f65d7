// Stand-in for Unity's UnityEngine.JsonUtility (engine not available here): public and [SerializeField] fields to and from JSON, by Unity's rules.
using System;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonFields.Write(obj, prettyPrint);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            return JsonFields.Read(json, type);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonFields.Overwrite(json, objectToOverwrite);
        }
    }
}
