// Stand-in for ChocDino UIFX's ChocDino.UIFX.OutlineFilter (package not available here): an outline effect the game switches on and off; it draws nothing.
using UnityEngine.EventSystems;

namespace ChocDino.UIFX
{
    /// <summary>
    /// This stub is empty and draws no outline, unlike the UIFX filter.
    /// </summary>
    public class OutlineFilter : UIBehaviour
    {
    }
}
