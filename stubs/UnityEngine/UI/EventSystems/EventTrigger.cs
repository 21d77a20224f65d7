// Stand-in for Unity's UnityEngine.EventSystems.EventTrigger (engine not available here): the game only switches it on and off; no pointer events reach it.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
    }
}
