using System;
using System.Diagnostics;

namespace GalsaNia.Core.Utils
{
    /// <summary>
    /// Static log of the game. Messages go to the listeners of LoggingMessage; TimeLog adds the
    /// milliseconds passed since the last ResetTime.
    /// </summary>
    public static class Logger
    {
        private static readonly Stopwatch _watch = Stopwatch.StartNew();

        public static event EventHandler<LogEventArgs> LoggingMessage;
        public static event EventHandler<LogEventArgs> BeginSampleHandler;
        public static event EventHandler<LogEventArgs> EndSampleHandler;

        public static void Log(string message)
        {
            Log(message, LogLevel.INFO);
        }

        public static void Log(string message, LogLevel level)
        {
            EventHandler<LogEventArgs> handler = LoggingMessage;
            if (handler != null)
            {
                handler(null, new LogEventArgs(message, level));
            }
        }

        public static void ResetTime()
        {
            _watch.Reset();
            _watch.Start();
        }

        public static void TimeLog(string message)
        {
            Log(string.Format("{0} ({1} ms)", message, _watch.ElapsedMilliseconds));
        }
    }
}
