// Stand-in for Unity's UnityEngine.Input (engine not available here): mouse and keys as the host sets them for one frame at a time;
// Down/Up hold for the frame in which the state changed, and NextFrame (called by the loop at the end of each frame) clears them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private const int k_MouseButtons = 3;

        private static readonly bool[] s_MouseHeld = new bool[k_MouseButtons];
        private static readonly bool[] s_MouseDown = new bool[k_MouseButtons];
        private static readonly bool[] s_MouseUp = new bool[k_MouseButtons];
        private static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static Vector3 s_MousePosition;
        private static Vector3 s_PreviousMousePosition;

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Vector3 mousePositionDelta { get { return s_MousePosition - s_PreviousMousePosition; } }

        public static bool GetMouseButton(int button) { return s_MouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }

        public static bool GetKey(KeyCode key) { return s_KeysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        /// <summary>
        /// Unity's Input has no setters and is filled by the engine; here nothing changes until the
        /// host calls these, so with no calls every button and key reads false and the position
        /// stays at zero.
        /// </summary>
        public static void SetMousePosition(Vector3 position)
        {
            s_MousePosition = position;
        }

        public static void SetMouseButton(int button, bool down)
        {
            if (down && !s_MouseHeld[button])
            {
                s_MouseDown[button] = true;
            }
            else if (!down && s_MouseHeld[button])
            {
                s_MouseUp[button] = true;
            }
            s_MouseHeld[button] = down;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_KeysHeld.Add(key))
            {
                s_KeysDown.Add(key);
            }
            else if (!down)
            {
                s_KeysHeld.Remove(key);
            }
        }

        public static void NextFrame()
        {
            MouseMessages.Send();
            for (int i = 0; i < k_MouseButtons; i++)
            {
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
            s_KeysDown.Clear();
            s_PreviousMousePosition = s_MousePosition;
        }

        public static void Reset()
        {
            for (int i = 0; i < k_MouseButtons; i++)
            {
                s_MouseHeld[i] = false;
                s_MouseDown[i] = false;
                s_MouseUp[i] = false;
            }
            s_KeysHeld.Clear();
            s_KeysDown.Clear();
            s_MousePosition = Vector3.zero;
            s_PreviousMousePosition = Vector3.zero;
            MouseMessages.Reset();
        }
    }
}
