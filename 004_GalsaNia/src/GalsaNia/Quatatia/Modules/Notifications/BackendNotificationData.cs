/*
 * Fetches backend notifications and turns them into popup requests. BackendNotificationManager
 * asks the server for notifications on every simulation tick and level-up through
 * GetNotificationsCommand, and after initialization it listens for the resulting
 * NotificationsReceivedMessage. Each notification not seen before goes to the handler registered
 * for its numeric Type. Any NotificationConfig a handler returns becomes a ShowPopupMessage, and
 * the batch is published highest priority first. BackendNotificationData carries the backend
 * MongoId alongside the standard popup data.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Mongo;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Commands;
using System.Linq;
using GalsaNia.Core.Utils;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class BackendNotificationData : StandardNotificationData
    {
        public MongoId Id
        {
            get;
            set;   
        }
    }

    public class BackendNotificationManager : InitializableService, IBackendNotificationManager
    {
        private UserService _userService;

        public BackendNotificationManager(IMessageBus messageBus, UserService userService)
            : base(messageBus)
        {
            // These subscriptions are made in the constructor, so refresh requests start before
            // initialization, while the receiving side is only subscribed in InitializeSelf.
            messageBus.Subscribe<GalsaNia.Quatatia.Park.Messages.SimTickMessage>(OnSimulationTick);
            messageBus.Subscribe<LevelUp>(OnLevelUp);

            _userService = userService;
            _knownIDs = new List<MongoId>();
            
        }

        public override int PriorityNum
        {
            get
            {
                return 7;
            }
        }

        /// <summary>
        /// Ids already processed in this session, whether or not they produced a popup; used to
        /// drop repeats from later fetches.
        /// </summary>
        private List<MongoId> _knownIDs;
        

        public IEnumerable<MongoId> KnownIds { get { return _knownIDs; } }

        public void RefreshNotifications()
        {
            var command = new GetNotificationsCommand();
            command.Execute();
        }

        public void SetNotificationFetched(MongoId id)
        {
            SetNotificationFetched(id, null, null);
        }

        public void SetNotificationFetched(MongoId id, Dictionary<string, object> param)
        {
            SetNotificationFetched(id, param, null);
        }

        /// <summary>
        /// After clearing, every notification the server still returns on the next fetch is handled
        /// again and may be shown again.
        /// </summary>
        public void Forget()
        {
            _knownIDs.Clear();
        }

        public void SetNotificationFetched(MongoId id, Dictionary<string, object> param, NotificationFetchedHandler onFetched)
        {
            var command = new NotificationFetchedCommand(id, param, onFetched);
            command.Execute();
        }

        protected override void InitializeSelf()
        {
            InitNotificationHandler();
            // Registered for cleanup, unlike the two subscriptions made in the constructor.
            AddSubscribtionForCleanup(_bus.Subscribe<NotificationsReceivedMessage>(OnNotificationsReceived));
            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf()
        {
        }

        private void OnSimulationTick(GalsaNia.Quatatia.Park.Messages.SimTickMessage message)
        {
            RefreshNotifications();
        }

        private void OnLevelUp(LevelUp levelUp)
        {
            RefreshNotifications();
        }

        private void OnNotificationsReceived(NotificationsReceivedMessage msg)
        {
            Logger.Log("notifications received");

            List<ShowPopupMessage> popups = new List<ShowPopupMessage>();

            foreach (VOBackendNotification notification in msg.Notifications)
            {
                // The id is recorded before the handler lookup, so a notification with no handler,
                // or whose handler returns null, is also never handled again until Forget.
                bool known = _knownIDs.Contains(notification.Id);
                //popups with same ID are not to be displayed twice
                if (!known)
                {
                    _knownIDs.Add(notification.Id);
                    if (_handlers.Keys.Contains(notification.Type))
                    {
                        // A handler may return null to suppress the popup for this notification.
                        NotificationConfig config = _handlers[notification.Type](notification);
                        if(config != null)
                        {
                            popups.Add(new ShowPopupMessage(this, config));
                        }
                    }
                    else
                    {
                        //no Type...do nothing
                    }
                }
            }
            // Comparing b to a sorts in descending order: priorities 1, 5, 3 are published as 5,
            // 3, 1. List.Sort is not stable, so equal priorities may not keep their arrival order.
            popups.Sort(SortByPriority);
            foreach (ShowPopupMessage popup in popups)
                _bus.Publish(popup);
        }
        private int SortByPriority(ShowPopupMessage a, ShowPopupMessage b)
        {
            return b.Data.Priority.CompareTo(a.Data.Priority);
        }

        private void onError(WebError error)
        {
            Logger.Log("Error in NotificationManager: " + error.message, LogLevel.ERROR);
        }

        private void InitNotificationHandler()
        {
        }
        /// <summary>
        /// Registering the same type again replaces the earlier handler; NewsManager registers its
        /// news types through this method.
        /// </summary>
        public void AddNotificationHandler(int type, BackendNotificationHandler handler)
        {
            if (_handlers == null)
                _handlers = new Dictionary<int, BackendNotificationHandler>();
            _handlers[type] = handler;
        }

        private Dictionary<int, BackendNotificationHandler> _handlers;

    }
}
