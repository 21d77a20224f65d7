using UnityEngine;

namespace Sytavio.SaveSystem
{
    // The save file is the save class written the way Unity serializes it: public and [SerializeField] fields.
    public static class Serializer
    {
        #region Public Methods

        public static string Serialize(object data, System.Type type)
        {
            return JsonUtility.ToJson(data, true);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }

        #endregion
    }
}
