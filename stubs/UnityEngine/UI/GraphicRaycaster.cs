// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster (engine not available here): added and removed by the game; nothing is laid out, so it hits nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
