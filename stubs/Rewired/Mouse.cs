// Stand-in for Rewired's Mouse (Rewired not available here): buttons 0-2 and movement of UnityEngine.Input.
using System;

namespace Rewired
{
    public sealed class Mouse : Controller
    {
        public Mouse() : base(ControllerType.Mouse, "Mouse", Guid.Empty)
        {
        }
    }
}
