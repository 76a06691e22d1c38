// Stands in for the Unity engine: Debug, logging to the console and to Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly ILogger _logger = new TagLogger();

        public static bool isDebugBuild { get { return UnityHost.DebugBuild; } }
        public static ILogger logger { get { return _logger; } }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        /// <summary>The engine's own report of an exception thrown by a script.</summary>
        internal static void LogException(Exception exception)
        {
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        private static void Write(LogType type, object message)
        {
            // Only errors capture a stack trace here, whereas Unity by default also passes a
            // script stack trace with logs and warnings.
            string trace = type == LogType.Error ? new StackTrace(2, true).ToString() : string.Empty;
            Emit(type, message == null ? "Null" : message.ToString(), trace);
        }

        private static void Emit(LogType type, string condition, string stackTrace)
        {
            if (type == LogType.Log) Console.Out.WriteLine(condition);
            else Console.Error.WriteLine(type + ": " + condition + (type == LogType.Exception ? Environment.NewLine + stackTrace : string.Empty));
            Application.RaiseLog(condition, stackTrace, type);
        }

        private sealed class TagLogger : ILogger
        {
            public void LogWarning(string tag, object message) { Write(LogType.Warning, tag + ": " + message); }
        }
    }

    public interface ILogger
    {
        void LogWarning(string tag, object message);
    }

    public enum LogType
    {
        Error,
        Warning = 2,
        Log,
        Exception
    }
}
