// Stand-in for UnityEngine.Debug: writes the game's log lines to the console; draws nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to highlight that object when the
        /// Console entry is selected.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("warning: ", message); }
        public static void LogError(object message) { Write("error: ", message); }
        public static void LogError(object message, Object context) { Write("error: ", message); }
        public static void LogException(Exception exception) { Write("exception: ", exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(string level, object message)
        {
            Console.WriteLine("[frame " + Time.frameCount + "] " + level + message);
        }
    }
}
