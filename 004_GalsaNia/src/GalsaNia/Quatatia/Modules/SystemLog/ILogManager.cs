/*
 * Paged log access: GetEntries and RetrieveNotifications both take a count and an offset, and
 * TotalMessages holds a settable total.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.SystemLog
{
    public interface ILogManager
    {
        IEnumerable<ILogEntry> GetEntries(int rowCount, int offset);
        int TotalMessages { get; set; }
        void RetrieveNotifications(int count, int offset);
        void AddEntry(ILogEntry entry);
    }
}
