// Stand-in for Rewired's Controller and ControllerType (Rewired not available here): a device of the player, and whether any of its buttons went down or up this frame.
using System;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    public abstract class Controller
    {
        private readonly ControllerType m_Type;
        private readonly string m_Name;
        private readonly Guid m_HardwareTypeGuid;

        protected Controller(ControllerType type, string name, Guid hardwareTypeGuid)
        {
            m_Type = type;
            m_Name = name;
            m_HardwareTypeGuid = hardwareTypeGuid;
        }

        /// <summary>
        /// Always 0 in this stub; Rewired gives each joystick its own id.
        /// </summary>
        public int id => 0;

        public ControllerType type => m_Type;

        public string name => m_Name;

        public Guid hardwareTypeGuid => m_HardwareTypeGuid;

        /// <summary>
        /// True only if no button was held last frame; Rewired also counts a new press while
        /// another button is held.
        /// </summary>
        public bool GetAnyButtonDown()
        {
            return InputState.AnyHeld(m_Type, false) && !InputState.AnyHeld(m_Type, true);
        }

        public bool GetAnyButtonUp()
        {
            return !InputState.AnyHeld(m_Type, false) && InputState.AnyHeld(m_Type, true);
        }
    }
}
