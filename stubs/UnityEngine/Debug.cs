// Stand-in for Unity engine: Debug logging through Debug.unityLogger (honours logEnabled) to Engine.LogSink (standard output by default); DrawLine draws nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// This stub's enum has no Assert value (1), unlike Unity's LogType.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        public bool IsLogTypeAllowed(LogType logType) =>
            logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);

        public void Log(LogType logType, object message)
        {
            if (!IsLogTypeAllowed(logType)) return;
            string text = message == null ? "Null" : message.ToString();
            string prefix = logType == LogType.Log ? "" : logType == LogType.Warning ? "[Warning] " : "[" + logType + "] ";
            // Messages become one prefixed text line for Engine.Log, unlike Unity, which passes
            // the type and message to its log handler.
            Engine.Log(prefix + text);
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
        public static void LogException(Exception exception) => unityLogger.Log(LogType.Exception, exception);

        // Lines are drawn only in the editor's scene view; there is none here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
