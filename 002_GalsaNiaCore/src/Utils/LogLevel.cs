namespace GalsaNia.Core.Utils
{
    /// <summary>
    /// Severity of a Logger message, from debug output up to exceptions.
    /// </summary>
    public enum LogLevel
    {
        DEBUG,
        INFO,
        SUPPORTED,
        WARNING,
        ERROR,
        EXCEPTION
    }
}
