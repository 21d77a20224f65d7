// Stand-in for Unity's UnityEngine.FindObjectsSortMode, FindObjectsInactive and SendMessageOptions enums (engine not available here).
namespace UnityEngine
{
    public enum FindObjectsSortMode
    {
        None,
        InstanceID
    }

    public enum FindObjectsInactive
    {
        Exclude,
        Include
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
