// Stand-in for Unity's UnityEngine.Rendering.SortingGroup (engine not available here): a behaviour that can be switched on and off;
// sorts nothing.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
    }
}
