using System;

namespace GalsaNia.Core.Utils
{
    /// <summary>
    /// One message that the Logger hands to its listeners.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public readonly string message;
        public readonly LogLevel level;

        public LogEventArgs(string message, LogLevel level)
        {
            this.message = message;
            this.level = level;
        }
    }
}
