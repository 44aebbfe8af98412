// Stand-in for UnityEngine.Debug (Unity engine): messages go to the console (errors to stderr), to
// Application.logMessageReceived, and to a log the driver reads (PlayerLoop.TakeLog).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Application.s_IsDebugBuild; } }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        // No scene view: lines are not drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }

        // Pauses the editor; the player has no editor.
        public static void Break() { }

        static void Write(LogType type, object message)
        {
            Application.Report(message == null ? "Null" : message.ToString(), type == LogType.Log || type == LogType.Warning ? "" : Environment.StackTrace, type);
        }
    }
}
