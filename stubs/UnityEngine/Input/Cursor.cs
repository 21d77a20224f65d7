// Stand-in for Unity's UnityEngine.Cursor (engine not available here): keeps whether the mouse cursor is shown and locked.
namespace UnityEngine
{
    public static class Cursor
    {
        /// <summary>
        /// Only stored here; unlike Unity, setting these neither hides nor locks a real cursor.
        /// </summary>
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }
}
