// Stand-in for Rewired's Joystick (Rewired not available here): the host's simulated gamepad, seen as an Xbox controller.
using System;

namespace Rewired
{
    public sealed class Joystick : Controller
    {
        public Joystick() : base(ControllerType.Joystick, "XInput Gamepad 1", new Guid("d74a350e-fe8b-4e9e-bbcd-efff16d34115"))
        {
        }
    }
}
