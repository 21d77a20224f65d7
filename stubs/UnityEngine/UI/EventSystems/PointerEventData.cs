// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData (engine not available here): a pointer event's screen position.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }
}
