// Stand-in for the engine's Debug log (UnityEngine.Debug, ILogger): messages go to the console and
// to Application.logMessageReceived; with the logger off only warnings and errors do.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger logger = new Logger();
        public static Logger unityLogger { get { return logger; } }
        /// <summary>Where the log is written; the player keeps the console, tests may silence it.</summary>
        public static System.IO.TextWriter output = Console.Out;

        public static void Log(object message) { Emit(message, LogType.Log); }
        public static void LogWarning(object message) { Emit(message, LogType.Warning); }
        public static void LogError(object message) { Emit(message, LogType.Error); }
        public static void LogException(Exception e) { Emit(e, LogType.Exception); }

        static void Emit(object message, LogType type)
        {
            // The game turns its log off; warnings, errors and exceptions still reach the console.
            if (!logger.logEnabled && type == LogType.Log) return;
            string text = message == null ? "Null" : message.ToString();
            string stack = message is Exception ? ((Exception)message).StackTrace ?? "" : "";
            if (output != null) output.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Logged(text, stack, type);
        }
    }
}
