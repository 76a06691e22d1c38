/*
 * Tells the backend that one notification has been fetched, sending its id and an optional
 * parameter dictionary under "setNotificationFetched", and runs an optional callback.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Modules.Notifications.Commands
{
    public class NotificationFetchedCommand : AbstractCommand
    {
        private MongoId _notificationId;
        private Dictionary<string, object> _notificationParam;
        private NotificationFetchedHandler _onFetched;

        public NotificationFetchedCommand(MongoId notificationId, Dictionary<string,object> param, NotificationFetchedHandler onFetched = null)
        {
            _notificationId = notificationId;
            _notificationParam = param;
            _onFetched = onFetched;
        }

        public override string CommandName
        {
            get { return "setNotificationFetched"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // Both keys are always added; a null param is added as a null value.
            data.Add("notification_id", _notificationId);
            data.Add("param", _notificationParam);
        }

        protected override void ExecuteCommand()
        {
            // The callback takes no arguments and is skipped when none was given.
            if(_onFetched != null)
                _onFetched();
        }
    }
}
