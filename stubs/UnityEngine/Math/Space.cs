// Stand-in for Unity's UnityEngine.Space (engine not available here): world or local space for Transform moves.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
