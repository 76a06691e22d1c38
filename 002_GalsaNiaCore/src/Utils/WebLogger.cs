using GalsaNia.Core.WebServices;

namespace GalsaNia.Core.Utils
{
    /// <summary>
    /// Writes failed server calls to the Logger as errors.
    /// </summary>
    public static class WebLogger
    {
        public static void Log(WebError error)
        {
            if (error == null)
            {
                Logger.Log("[Web] Unknown error", LogLevel.ERROR);
                return;
            }
            Logger.Log(string.Format("[Web] Error {0}: {1}", error.code, error.message), LogLevel.ERROR);
        }
    }
}
