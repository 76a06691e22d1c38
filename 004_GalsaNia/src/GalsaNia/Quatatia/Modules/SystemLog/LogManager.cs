/*
 * Holds the page of system notifications received last together with the total count. It publishes
 * SystemNotificationsReceivedMessage when a page arrives from the server and when the game adds
 * its own entry. Requests go out through SystemLogService, and answers come back through its
 * OnComplete event, which this service subscribes to while initialized.
 */
namespace GalsaNia.Quatatia.Modules.SystemLog
{
    using Core.Application;
    using GalsaNia.Core.Messages;
    using GalsaNia.Core.Service;
    using GalsaNia.Core.Utils;
    using GalsaNia.Quatatia.Modules.Settings;
    using GalsaNia.Quatatia.Modules.SystemLog.DataTransfer;
    using GalsaNia.Quatatia.Modules.SystemLog.Messages;
    using GalsaNia.Quatatia.User.Messages;
    using GalsaNia.Quatatia.WebServices.DataTransfer;
    using System.Collections.Generic;
    using System.Linq;

    public class LogManager : InitializableService, ILogManager
    {
        /// <summary>
        /// Only one page is kept. Each server response replaces it completely.
        /// </summary>
        List<ILogEntry> _notifications;
        SystemLogService _service;

        public LogManager(SystemLogService service, ISettingsManager settings, IMessageBus bus) : base(bus)
		{
            _service = service;
            _bus = bus;
        }

        public int TotalMessages { get; set; }
        
        protected override void InitializeSelf()
        {
            _service.getSystemNotifications.OnComplete += getSystemNotifications_OnComplete;
            IsInitializedSelf = true;           
        }

        protected override void DeInitializeSelf()
        {
            _service.getSystemNotifications.OnComplete -= getSystemNotifications_OnComplete;
        }

        
        public void RetrieveNotifications(int count, int offset)
        {
            // The request is asynchronous. Results appear only after
            // getSystemNotifications_OnComplete runs.
            _service.GetSystemNotifications(count, offset, null);
        }

        /// <summary>
        /// Both arguments are ignored, and the stored page is returned as is. It is null before the
        /// first response.
        /// </summary>
        public IEnumerable<ILogEntry> GetEntries(int rowCount, int offset)
        {        
            return _notifications;
        }
        
        /// <summary>
        /// Puts an entry of the game's own at the top of the page received last.
        /// </summary>
        public void AddEntry(ILogEntry entry)
        {
            // Treats a missing list as empty, so the first added entry gives a one-item list.
            _notifications = new[] { entry }.Concat(_notifications ?? Enumerable.Empty<ILogEntry>()).ToList();
            // Counting the added entry keeps the page count in step with the list.
            TotalMessages++;
            _bus.Publish(new SystemNotificationsReceivedMessage(this));
        }

        private void getSystemNotifications_OnComplete(GetSystemNotificationsResponse response)
		{
			TotalMessages = response.Total;
            // Each item must implement ILogEntry, as VOSystemNotification does, or Cast throws.
            _notifications = response.Data.Cast<ILogEntry>().ToList();
            _bus.Publish(new SystemNotificationsReceivedMessage(this));
		}        
    }
}
