// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult (engine not available here): the object a UI raycast hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
