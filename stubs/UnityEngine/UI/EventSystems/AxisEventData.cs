// Stand-in for Unity's UnityEngine.EventSystems.AxisEventData (engine not available here): the direction of a navigation move.
namespace UnityEngine.EventSystems
{
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveDir = MoveDirection.None;
        }

        public MoveDirection moveDir { get; set; }
    }
}
