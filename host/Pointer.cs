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
        /// A point in world units: "x y", or the tile a player names: a board square ("b1") or a stock place ("stock1").
        /// </summary>
        public static Vector3 Parse(string[] words, int index)
        {
            if (IsName(words[index]))
            {
                Vector3? l_GambitPlace = Shop.GambitPlace(words[index].ToLowerInvariant());
                if (l_GambitPlace != null)
                {
                    return l_GambitPlace.Value;
                }

                TileBehaviour l_Tile = Board.Square(words[index]);
                if (l_Tile == null)
                {
                    throw new System.ArgumentException("no such square on screen: " + words[index]);
                }

                return l_Tile.transform.position;
            }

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
            return IsName(words[index]) ? 1 : 2;
        }

        private static bool IsName(string word)
        {
            return !float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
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

        /// <summary>
        /// The right button pressed at a point and held for a while (selling is a hold, or a click without hold-to-sell).
        /// </summary>
        public static void RightClick(Vector3 world, float seconds)
        {
            MoveTo(world);
            EngineLoop.Tick();
            Input.SetMouseButton(1, true);
            EngineLoop.Tick();
            EngineLoop.Run(seconds);
            Input.SetMouseButton(1, false);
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

        /// <summary>
        /// The player types into the text field on screen, then leaves it.
        /// </summary>
        public static string Type(string text)
        {
            TMPro.TMP_InputField l_Field = System.Array.Find(Object.FindObjectsOfType<TMPro.TMP_InputField>(), f => f.isActiveAndEnabled);
            if (l_Field == null)
            {
                return "no text field on screen";
            }

            l_Field.text = text;
            l_Field.onEndEdit.Invoke(text);
            EngineLoop.Tick();
            return null;
        }

        /// <summary>
        /// A key pressed, and held for a while when seconds is given (holding R restarts the run).
        /// </summary>
        public static void Key(KeyCode key, float seconds = 0f)
        {
            Input.SetKey(key, true);
            EngineLoop.Tick();
            EngineLoop.Run(seconds);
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
