/*
 * Runs visits to a friend's park and collects friend points. VisitFriend creates a
 * FriendParkVisit, subscribes to its job-done and return events, and starts it; _friendVisit holds
 * the current visit until FriendLeft clears it. When the last job finishes, a star popup is shown
 * whose OK button sends the visit back. On return with all jobs done, the job count is reported to
 * the server, and the server's granted points are fetched as collected points. FriendNewsReceived
 * runs point-fetch commands for each news entry. Initialize must run for jobDone results to be
 * handled.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Friends.Backend;
using GalsaNia.Quatatia.Modules.Friends.Points;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Friends.ManagerHelper
{
    /// <inheritdoc cref="IFriendVisitManager"/>
    public class FriendVisitManager : IFriendVisitManager
    {

        public const string FRIEND_POINT_PRODUCT = "product_friend_point";

        private FriendsService _service;
        private IMessageBus _bus;
        private IFriendsManager _manager;
        private IInstanceManager _instanceManager;

        /// <summary>
        /// The current visit, or null when none is active. GetVisitingFriend exposes it as an
        /// IFriendsUiSubject.
        /// </summary>
        private FriendParkVisit _friendVisit;
        private ILocalization _loca;

        public FriendVisitManager(FriendsService service, IMessageBus bus, IFriendsManager manager,
            IInstanceManager instanceManager, ILocalization loca)
        {
            _service = service;
            _bus = bus;
            _manager = manager;
            _instanceManager = instanceManager;
            _loca = loca;
        }


        #region Public Methods

        public void VisitFriend(IFriend friend)
        {
            FriendParkVisit visit = new FriendParkVisit(friend, _bus, _instanceManager);
            _friendVisit = visit;
            visit.OnReturn += OnFriendVisitReturn;
            visit.OnJobDone += OnFriendJobDone;
            visit.Execute();
        }

        public void Initialize()
        {
            _service.jobDone.OnComplete += jobDone_OnComplete;
            _service.jobDone.OnError    += jobDone_OnError;
        }

        public void DeInitialize()
        {
            _service.jobDone.OnComplete -= jobDone_OnComplete;
            _service.jobDone.OnError    -= jobDone_OnError;
        }

        /// <summary>
        /// Unsubscribes before dropping the reference, so the finished visit can no longer call
        /// back into this manager.
        /// </summary>
        private void FriendLeft()
        {
            if (_friendVisit != null)
            {
                _friendVisit.OnReturn -= OnFriendVisitReturn;
                _friendVisit.OnJobDone -= OnFriendJobDone;
                _friendVisit = null;
            }
        }

        public IFriendsUiSubject GetVisitingFriend()
        {
            return _friendVisit;
        }


        #endregion


        #region Event Handlers

        /// <summary>
        /// Collected and received points are fetched separately, and only received points are
        /// summed for the popup. Example: entries {Collected 2, Received 3} and {Collected 0,
        /// Received 1} run one collected fetch and two received fetches, giving received = 4 and a
        /// popup with amount 4.
        /// </summary>
        public void FriendNewsReceived(GetFriendNewsResponse result)
        {
            int received = 0;
            foreach (PointsToFetch point in result.Points)
            {
                if (point.Collected > 0)
                {
                    FetchCollectedPoints(point.InviteId, point.Collected);
                }
                if (point.Received > 0)
                {
                    FetchReceivedPoints(point.InviteId, point.Received);
                    received += point.Received;
                }
            }

            if (received > 0)
            {
                _bus.Publish((ShowPopupMessage) new ShowTextMessage(this,
                    Services.Loca.Get("friends_helped_popup_content", "amount", received.ToString()),
                    Services.Loca.Get("friends_helped_popup_title"), string.Empty));
            }
        }

        private void FetchCollectedPoints(MongoId inviteId, int amount)
        {
            var cmd = new Points.FetchCollectedPointsCommand(inviteId, amount);
            cmd.Execute();
        }

        private void FetchReceivedPoints(MongoId inviteId, int amount)
        {
            var cmd = new Points.FetchReceivedPointsCommand(inviteId, amount);
            cmd.Execute();
        }

        #endregion

        #region Private Methods

        private void OnFriendVisitReturn(IFriendsUiSubject subject)
        {
            // Reports to the server only when every job was done. A partial visit sends nothing,
            // but the visit is still cleared.
            if (subject.JobsDone == subject.TotalJobs)
            {
                _service.JobDone(subject.Friend.InviteId, subject.JobsDone);
            }

            FriendLeft();
        }

        private void OnFriendJobDone(IFriendsUiSubject subject)
        {
            // Fires on the job that brings JobsDone up to TotalJobs.
            if (subject.JobsDone == subject.TotalJobs)
            {
                ShowStarReceivedPopup(subject);
            }
        }

        private void jobDone_OnError(WebError error)
        {
            Logger.Log("[Friends]JobDone failed: " + error.message);
        }

        private void jobDone_OnComplete(JobDoneResult result)
        {
            // The server's granted amount is fetched as collected points for that invite.
            FetchCollectedPoints(result.InviteId, result.GrantedPoints);
        }

        private void UpdateJobsByServer(int jobsDone, int jobsOpen)
        {
            if (_friendVisit == null)
            {
                return;
            }
        }

        private void ShowStarReceivedPopup(IFriendsUiSubject subject)
        {
            // The shown amount is JobsDone plus the friend's FriendLevel; for example, 3 jobs and
            // level 2 show 5. The ForeignPark flag is set because the popup appears while still in
            // the friend's park.
            NotificationConfig config = new NotificationConfig(
                typeof(StandardNotification), new[]
                {
                    new NotificationButton(_loca.GetString("alert_button_ok"), OnReturnToParkClick)
                },
                new StandardNotificationData
                {
                    Title = _loca.GetString("popup_star_received_title"),
                    Content = _loca.GetString("popup_star_received_content",
                        "user", subject.Friend.Name,
                        "amount", (subject.JobsDone + subject.Friend.FriendLevel).ToString()),
                    Icon = "products/icon_product_friend_point",
                    PopupFlags = PopupFlag.ForeignPark
                });

            _bus.Publish(new ShowPopupMessage(this, config));
        }

        private void OnReturnToParkClick(INotification not)
        {
            // The visit may already have ended and been cleared by the time OK is pressed.
            if (_friendVisit != null)
                _friendVisit.GoBack();
        }

        #endregion
    }
}
