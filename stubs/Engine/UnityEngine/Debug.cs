// Stand-in for UnityEngine.Debug (Unity engine, not available here).
using System;

namespace UnityEngine
{
    // Prints to standard error (standard output is the host's screen) and raises Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log, "");
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, StackTraceUtility.ExtractStackTrace());
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message != null ? message.ToString() : "Null";
            Console.Error.WriteLine("[" + type + "] " + text);
            Application.Raise(text, stackTrace, type);
        }
    }
}
