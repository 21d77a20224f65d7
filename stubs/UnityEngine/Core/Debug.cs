// Stand-in for Unity's UnityEngine.Debug (engine not available here): log messages written to standard error; lines and rays draw nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes every log level to standard error with a text prefix and ignores the context object,
    /// while DrawRay draws nothing.
    /// </summary>
    public static class Debug
    {

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void Log(object message, Object context)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        private static void Write(string prefix, object message)
        {
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }
}
