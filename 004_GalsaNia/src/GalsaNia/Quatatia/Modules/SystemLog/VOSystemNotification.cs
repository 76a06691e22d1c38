/*
 * Data object for one system notification as received from the server. It serves as a log entry.
 */
namespace GalsaNia.Quatatia.Modules.SystemLog
{
    using System;
    using System.Collections.Generic;

    public class VOSystemNotification : ILogEntry
    {
        public int Id { get; set; }
        public DateTime Created { get; set; }
        public DateTime Viewed { get; set; }
        /// <summary>
        /// Arguments inserted into the localized message text.
        /// </summary>
        public Dictionary<string, string> Params { get; set; }
        public string Type { get; set; }
    }
}
