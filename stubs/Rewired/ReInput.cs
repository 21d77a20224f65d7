// Stand-in for Rewired's ReInput (Rewired not available here): the one player, the controllers, and the host's simulated gamepad.
namespace Rewired
{
    public static class ReInput
    {
        private static readonly PlayerHelper m_Players = new PlayerHelper();
        private static readonly ControllerHelper m_Controllers = new ControllerHelper();

        public static bool isReady => true;

        public static PlayerHelper players => m_Players;

        public static ControllerHelper controllers => m_Controllers;

        // Host: plug a gamepad in (it becomes the last active controller) or pull it out (its buttons and axes go back to rest).
        public static void SimulateGamepad(bool on)
        {
            InputState.GamepadSimulated = on;
        }

        // Host: hold or release the gamepad button bound to an action; Down/Up edges are seen on the next frame.
        public static void SetGamepadButton(int actionId, bool down)
        {
            InputState.SetPadValue(actionId, down ? 1f : 0f, true);
        }

        // Host: tilt the gamepad axis bound to an action (-1..1); it stays there until set again.
        public static void SetGamepadAxis(int actionId, float value)
        {
            InputState.SetPadValue(actionId, value, false);
        }

        public sealed class PlayerHelper
        {
            private readonly Player m_Player = new Player(0, "Player0");

            public Player GetPlayer(int playerId)
            {
                return playerId == m_Player.id ? m_Player : null;
            }
        }

        public sealed class ControllerHelper
        {
            private readonly Keyboard m_Keyboard = new Keyboard();
            private readonly Mouse m_Mouse = new Mouse();
            private readonly Joystick m_Joystick = new Joystick();

            public Keyboard Keyboard => m_Keyboard;

            public Mouse Mouse => m_Mouse;

            public int joystickCount => InputState.GamepadSimulated ? 1 : 0;

            public Joystick GetJoystick(int index)
            {
                return index == 0 ? m_Joystick : null;
            }

            public Controller GetLastActiveController()
            {
                switch (InputState.LastActive)
                {
                    case ControllerType.Keyboard:
                        return m_Keyboard;
                    case ControllerType.Joystick:
                        return m_Joystick;
                    default:
                        return m_Mouse;
                }
            }
        }
    }
}
