// Stand-in of the game engine (UnityEngine): Debug, the log printed to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // Every log line goes here; the host may replace it (e.g. to collect lines in tests).
        public static Action<LogType, string> handler = (type, text) =>
        {
            var w = type == LogType.Log ? Console.Out : Console.Error;
            lock (w) w.WriteLine(type == LogType.Log ? text : type + ": " + text);
        };
        static void Write(LogType t, object message) => handler?.Invoke(t, message == null ? "Null" : message.ToString());
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
}
