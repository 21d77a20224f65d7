// Stand-in for Unity's UnityEngine.EventSystems.MoveDirection (engine not available here).
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }
}
