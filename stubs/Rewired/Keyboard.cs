// Stand-in for Rewired's Keyboard (Rewired not available here): its element ids are the KeyCode values.
using System;
using UnityEngine;

namespace Rewired
{
    public sealed class Keyboard : Controller
    {
        public Keyboard() : base(ControllerType.Keyboard, "Keyboard", Guid.Empty)
        {
        }

        public KeyCode GetKeyCodeById(int elementIdentifierId)
        {
            return (KeyCode)elementIdentifierId;
        }
    }
}
