/*
 * Log entry with a creation time, a string-to-string parameter map and a type string.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.SystemLog
{
    public interface ILogEntry
    {
        DateTime Created { get; set; }
        Dictionary<string, string> Params { get; set; }
        string Type { get; set; }
    }
}
