/*
 * Shape of the server's answer to a system notifications request: one page of entries plus the
 * paging figures.
 */
namespace GalsaNia.Quatatia.Modules.SystemLog.DataTransfer
{
    using System.Collections.Generic;
    using Core.WebServices;
    using GalsaNia.Quatatia.WebServices.DataTransfer;

    public class GetSystemNotificationsResponse
    {
        public List<VOSystemNotification> Data { get; set; }

        /// <summary>
        /// Number of notifications across all pages. The log window uses it to work out the page
        /// count.
        /// </summary>
        public int Total { get; set; }
        public int Offset { get; set; }
    }
}
