// Stand-in for Rewired's Player (Rewired not available here): buttons and axes of the game's actions, and its controller maps.
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        private readonly int m_Id;
        private readonly string m_Name;
        private readonly ControllerHelper m_Controllers = new ControllerHelper();

        public Player(int id, string name)
        {
            m_Id = id;
            m_Name = name;
        }

        public int id => m_Id;

        public string name => m_Name;

        public ControllerHelper controllers => m_Controllers;

        public bool GetButton(int actionId)
        {
            return InputState.IsHeld(actionId, false);
        }

        public bool GetButtonDown(int actionId)
        {
            return InputState.IsHeld(actionId, false) && !InputState.IsHeld(actionId, true);
        }

        public bool GetButtonUp(int actionId)
        {
            return !InputState.IsHeld(actionId, false) && InputState.IsHeld(actionId, true);
        }

        public bool GetAnyButton()
        {
            return InputState.AnyHeld(ControllerType.Keyboard, false) || InputState.AnyHeld(ControllerType.Mouse, false)
                || InputState.AnyHeld(ControllerType.Joystick, false);
        }

        public float GetAxis(int actionId)
        {
            return InputState.GetValue(actionId);
        }

        public Vector2 GetAxis2D(int xActionId, int yActionId)
        {
            return new Vector2(GetAxis(xActionId), GetAxis(yActionId));
        }

        public sealed class ControllerHelper
        {
            private readonly MapHelper m_Maps = new MapHelper();

            public MapHelper maps => m_Maps;

            public sealed class MapHelper
            {
                public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    // skipDisabledMaps is ignored and only the controller's type is used; Rewired
                    // searches that controller's own maps for the player.
                    return InputState.FindMap(controller.type, actionId);
                }
            }
        }
    }
}
