// Stand-in for Rewired's input core (Rewired not available here): action values sampled once a frame from UnityEngine.Input and the host's simulated gamepad.
using System;
using UnityEngine;

namespace Rewired
{
    internal static class InputState
    {
        private struct Binding
        {
            public int ActionId;
            public KeyCode Key;
            public KeyCode NegativeKey;
            public int PadElement;

            public Binding(int actionId, KeyCode key, KeyCode negativeKey, int padElement)
            {
                ActionId = actionId;
                Key = key;
                NegativeKey = negativeKey;
                PadElement = padElement;
            }
        }

        private const int k_ActionCount = 64;

        // The game's RewiredConsts.Action ids, keyboard keys, and Rewired's gamepad template element ids
        // (0/1 left stick, 2/3 right stick, 4 A, 5 B, 7 X, 8 Y, 10 LB, 11 LT, 12 RB, 13 RT, 14 Back, 15 Start, 17/18 stick clicks, 19-22 d-pad).
        private static readonly Binding[] m_Bindings =
        {
            new Binding(0, KeyCode.Return, KeyCode.None, 4),            // UiSubmit
            new Binding(1, KeyCode.Escape, KeyCode.None, 5),            // UiCancel
            new Binding(1, KeyCode.Backspace, KeyCode.None, -1),
            new Binding(2, KeyCode.Escape, KeyCode.None, 15),           // UiPause
            new Binding(3, KeyCode.Space, KeyCode.None, 14),            // UiSelect
            new Binding(4, KeyCode.Q, KeyCode.None, 10),                // PreviousTab
            new Binding(5, KeyCode.E, KeyCode.None, 12),                // NextTab
            new Binding(6, KeyCode.RightArrow, KeyCode.LeftArrow, 0),   // UiHorizontal
            new Binding(6, KeyCode.D, KeyCode.A, -1),
            new Binding(7, KeyCode.UpArrow, KeyCode.DownArrow, 1),      // UiVertical
            new Binding(7, KeyCode.W, KeyCode.S, -1),
            new Binding(9, KeyCode.UpArrow, KeyCode.None, 19),          // UiUpButton
            new Binding(10, KeyCode.DownArrow, KeyCode.None, 21),       // UiDownButton
            new Binding(11, KeyCode.LeftArrow, KeyCode.None, 22),       // UiLeftButton
            new Binding(12, KeyCode.RightArrow, KeyCode.None, 20),      // UiRightButton
            new Binding(13, KeyCode.X, KeyCode.None, 8),                // UiSell
            new Binding(14, KeyCode.F, KeyCode.None, 7),                // UiSecondaryAction
            new Binding(15, KeyCode.Z, KeyCode.None, 19),               // PreviousView
            new Binding(16, KeyCode.C, KeyCode.None, 20),               // NextView
            new Binding(25, KeyCode.I, KeyCode.None, 16),               // ToggleInfo
            new Binding(26, KeyCode.L, KeyCode.None, 13),               // ToggleLockItem
            new Binding(27, KeyCode.U, KeyCode.J, 3),                   // UiScroll
            new Binding(30, KeyCode.K, KeyCode.H, 2),                   // UiPan
            new Binding(31, KeyCode.None, KeyCode.None, 18),            // RightStick
            new Binding(32, KeyCode.None, KeyCode.None, 17),            // LeftStick
            new Binding(33, KeyCode.Tab, KeyCode.None, 11),             // LeftTrigger
        };

        private static readonly KeyCode[] m_KeyboardKeys = Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)), k =>
            k != KeyCode.None && !k.ToString().StartsWith("Mouse") && !k.ToString().StartsWith("Joystick"));

        private static readonly float[] m_PadValues = new float[k_ActionCount];
        private static readonly bool[] m_PadButtons = new bool[k_ActionCount];
        private static float[] m_Values = new float[k_ActionCount];
        private static float[] m_PreviousValues = new float[k_ActionCount];
        private static bool m_PadHeld;
        private static bool m_PreviousPadHeld;
        private static bool m_KeyHeld;
        private static bool m_PreviousKeyHeld;
        private static bool m_MouseHeld;
        private static bool m_PreviousMouseHeld;
        private static Vector3 m_MousePosition;
        private static int m_Frame = -1;
        private static bool m_GamepadSimulated;
        private static ControllerType m_LastActive = ControllerType.Mouse;

        public static bool GamepadSimulated
        {
            get => m_GamepadSimulated;
            set
            {
                m_GamepadSimulated = value;
                if (!value)
                {
                    Array.Clear(m_PadValues, 0, k_ActionCount);
                    Array.Clear(m_PadButtons, 0, k_ActionCount);
                    m_LastActive = ControllerType.Mouse;
                }
            }
        }

        public static void SetPadValue(int actionId, float value, bool isButton)
        {
            m_PadValues[actionId] = value;
            m_PadButtons[actionId] = isButton && value != 0f;
        }

        public static ControllerType LastActive
        {
            get
            {
                Refresh();
                return m_GamepadSimulated ? ControllerType.Joystick : m_LastActive;
            }
        }

        public static float GetValue(int actionId)
        {
            Refresh();
            return m_Values[actionId];
        }

        public static bool IsHeld(int actionId, bool previous)
        {
            Refresh();
            return (previous ? m_PreviousValues : m_Values)[actionId] != 0f;
        }

        public static bool AnyHeld(ControllerType type, bool previous)
        {
            Refresh();
            switch (type)
            {
                case ControllerType.Keyboard:
                    return previous ? m_PreviousKeyHeld : m_KeyHeld;
                case ControllerType.Mouse:
                    return previous ? m_PreviousMouseHeld : m_MouseHeld;
                default:
                    return previous ? m_PreviousPadHeld : m_PadHeld;
            }
        }

        public static ActionElementMap FindMap(ControllerType type, int actionId)
        {
            foreach (Binding binding in m_Bindings)
            {
                if (binding.ActionId != actionId)
                {
                    continue;
                }
                if (type == ControllerType.Keyboard && binding.Key != KeyCode.None)
                {
                    return new ActionElementMap(actionId, (int)binding.Key, binding.Key, AxisRange.Full);
                }
                if (type == ControllerType.Joystick && binding.PadElement >= 0)
                {
                    return new ActionElementMap(actionId, binding.PadElement, KeyCode.None, AxisRange.Full);
                }
            }
            return null;
        }

        /// <summary>
        /// Sampling happens at most once a frame, on the first query of that frame, so the previous
        /// values are from the last frame in which anything was queried, not always the frame just
        /// before; Rewired samples its input every frame whether or not anything asks.
        /// </summary>
        private static void Refresh()
        {
            if (m_Frame == Time.frameCount)
            {
                return;
            }
            m_Frame = Time.frameCount;

            float[] swap = m_PreviousValues;
            m_PreviousValues = m_Values;
            m_Values = swap;
            Array.Copy(m_PadValues, m_Values, k_ActionCount);
            foreach (Binding binding in m_Bindings)
            {
                float key = (IsKeyHeld(binding.Key) ? 1f : 0f) - (IsKeyHeld(binding.NegativeKey) ? 1f : 0f);
                if (Mathf.Abs(key) > Mathf.Abs(m_Values[binding.ActionId]))
                {
                    m_Values[binding.ActionId] = key;
                }
            }

            m_PreviousPadHeld = m_PadHeld;
            m_PadHeld = Array.IndexOf(m_PadButtons, true) >= 0;
            m_PreviousKeyHeld = m_KeyHeld;
            m_KeyHeld = Array.Exists(m_KeyboardKeys, IsKeyHeld);
            m_PreviousMouseHeld = m_MouseHeld;
            m_MouseHeld = IsMouseHeld(0) || IsMouseHeld(1) || IsMouseHeld(2);

            if (m_KeyHeld && !m_PreviousKeyHeld)
            {
                m_LastActive = ControllerType.Keyboard;
            }
            if ((m_MouseHeld && !m_PreviousMouseHeld) || Input.mousePosition != m_MousePosition)
            {
                m_LastActive = ControllerType.Mouse;
            }
            m_MousePosition = Input.mousePosition;
        }

        // A key pressed and released by the host within one frame still counts as held for that frame.
        private static bool IsKeyHeld(KeyCode key)
        {
            return Input.GetKey(key) || Input.GetKeyDown(key);
        }

        private static bool IsMouseHeld(int button)
        {
            return Input.GetMouseButton(button) || Input.GetMouseButtonDown(button);
        }
    }
}
