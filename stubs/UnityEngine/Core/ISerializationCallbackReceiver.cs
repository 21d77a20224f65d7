// Stand-in for Unity's UnityEngine.ISerializationCallbackReceiver (engine not available here): called around JsonUtility and Instantiate copies.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
