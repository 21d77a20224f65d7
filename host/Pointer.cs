using System.Globalization;
using UnityEngine;

namespace Sytavio.CHE.Host
{
    /// <summary>
    /// The player's mouse and keys, set through Input one frame at a time.
    /// </summary>
    public static class Pointer
    {
        private const int DRAG_FRAMES = 6;

        /// <summary>
        /// A point in world units: "x y".
        /// </summary>
        public static Vector3 Parse(string[] words, int index)
        {
            return new Vector3(
                float.Parse(words[index], CultureInfo.InvariantCulture),
                float.Parse(words[index + 1], CultureInfo.InvariantCulture),
                0f);
        }

        /// <summary>
        /// How many words the point at index takes.
        /// </summary>
        public static int Span(string[] words, int index)
        {
            return index + 1;
        }

        public static void Click(Vector3 world)
        {
            MoveTo(world);
            EngineLoop.Tick();
            Input.SetMouseButton(0, true);
            EngineLoop.Tick();
            Input.SetMouseButton(0, false);
            EngineLoop.Tick();
        }

        public static void Drag(Vector3 from, Vector3 to)
        {
            MoveTo(from);
            EngineLoop.Tick();
            Input.SetMouseButton(0, true);
            EngineLoop.Tick();
            for (int i = 1; i <= DRAG_FRAMES; i++)
            {
                MoveTo(Vector3.Lerp(from, to, i / (float)DRAG_FRAMES));
                EngineLoop.Tick();
            }

            Input.SetMouseButton(0, false);
            EngineLoop.Tick();
        }

        public static void Key(KeyCode key)
        {
            Input.SetKey(key, true);
            EngineLoop.Tick();
            Input.SetKey(key, false);
            EngineLoop.Tick();
        }

        private static void MoveTo(Vector3 world)
        {
            Camera l_Camera = Camera.main;
            Input.SetMousePosition(l_Camera != null ? l_Camera.WorldToScreenPoint(world) : world);
        }
    }
}
