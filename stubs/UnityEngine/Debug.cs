// Stand-in for UnityEngine.Debug: writes to the console and reports each message to
// Application.logMessageReceived, as Unity does, so a run or test can see what was logged.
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
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Application.Report(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
            Console.Error.WriteLine(exception);
        }

        // Pauses the editor; the player has no editor, so nothing happens.
        public static void Break()
        {
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Application.Report(text, "", type);
            if (type == LogType.Log)
            {
                Console.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine(type + ": " + text);
            }
        }
    }
}
