/*
 * Handles friend invites from the client side. It opens the invite and suggestion dialogs, sends
 * create, accept and delete requests through FriendsService, and turns the asynchronous results
 * into popups published on the message bus. It also registers handlers that turn incoming backend
 * notifications of types 100, 101 and 102 into popups with their own buttons. Initialize must run
 * before any service result arrives, because the result handlers are attached there.
 * _currentInvites is the one piece of shared state: FriendNewsReceived sets it from the server,
 * each accept completion lowers it, and every change is republished as
 * FriendInvitesReceivedMessage.
 */
namespace GalsaNia.Quatatia.Modules.Friends.ManagerHelper
{
    using System.Collections.Generic;
    using Core.Messages;
    using Core.Utils;
    using Helper;
    using Messages;
    using Modules.Mongo;
    using Newtonsoft.Json.Linq;
    using Notifications;
    using Notifications.DataTransfer;
    using Notifications.Messages;
    using Notifications.Scripts;
    using Scripts;
    using Services;

    /// <inheritdoc cref="IFriendInviteManager"/>
    public class FriendInviteManager : IFriendInviteManager
    {

        //Holds the Notification tpye if an incoming invite is invoked
        private const int NOTIFICATION_BE_FRIEND_INVITE = 100;

        //Holds the Notification tpye when another user accepted the invite
        private const int NOTIFICATION_BE_FRIEND_INVITE_ACCEPTED = 101;

        //Holds the Notification type if an incoming invite is declined by the user
        private const int NOTIFICATION_BE_FRIEND_INVITE_DECLINED = 102;

        /// <summary>
        /// Holds the statistic id for friend invites.
        /// </summary>
        public const string STATISTIC_FRIEND_INVITE = "friend_invites";

        /// <summary>
        /// Requests go out through _service, and their results come back through its per-request
        /// OnComplete and OnError events, which Initialize subscribes to.
        /// </summary>
        private FriendsService _service;
        private IMessageBus _bus;
        private ILocalization _loca;
        private IFriendsManager _manager;
        private Modules.Statistics.IStatistics _statistics;

        /// <summary>
        /// Pending invite count. It is overwritten by FriendNewsReceived and decremented by
        /// acceptInvite_OnComplete, so between two news updates it is a local estimate based on the
        /// last server value.
        /// </summary>
        private int _currentInvites;

        /// <summary>
        /// Only stores the dependencies; no events are subscribed and no notification handlers
        /// exist until Initialize is called.
        /// </summary>
        public FriendInviteManager(FriendsService service, IMessageBus bus, ILocalization loca, IFriendsManager manager, Modules.Statistics.IStatistics statistics)
        {
            _service    = service;
            _bus        = bus;
            _loca       = loca;
            _manager    = manager;
            _statistics = statistics;
        }

        #region Public Methods

        /// <summary>
        /// Subscribes one OnComplete and one OnError handler to each of the four service requests,
        /// then registers three notification handlers. Each call adds another subscription, so
        /// calls should be paired with DeInitialize to keep each handler running once per result.
        /// </summary>
        public void Initialize(Modules.Notifications.IBackendNotificationManager notifications)
        {
            _service.createInvite.OnComplete += createInvite_OnComplete;
            _service.createInvite.OnError    += createInvite_OnError;

            _service.acceptInvite.OnComplete += acceptInvite_OnComplete;
            _service.acceptInvite.OnError    += acceptInvite_OnError;

            _service.deleteInvite.OnComplete += deleteInvite_OnComplete;
            _service.deleteInvite.OnError    += deleteInvite_OnError;

            _service.getFriendSuggestions.OnComplete += getFriendSuggestions_OnComplete;
            _service.getFriendSuggestions.OnError    += getFriendSuggestions_OnError;

            // Incoming invite: refreshes the friend list first, then builds a yes/no popup. The
            // backend params must contain "username", "user_level" and "id". The username has HTML
            // characters replaced before it goes into the localized text. The "id" is kept as
            // InviteId in the data so the yes and no callbacks can accept or delete that exact
            // invite.
            notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_INVITE, (notification) =>
            {
                _manager.RefreshFriends();
                return new NotificationConfig(typeof(StandardBackendNotification), new NotificationButton[]
                {
                    new NotificationButton(_loca.GetString("alert_button_yes"), OnBackendFriendInviteAccept, NotificationButtonType.Blue),
                    new NotificationButton(_loca.GetString("alert_button_no"), OnFriendInviteDecline, NotificationButtonType.Blue)
                }, new FriendInviteNotificationData
                {
                    Content  = _loca.GetString("friends_invite_message", "user", notification.Params["username"].Value<string>().ReplaceHtmlChars(), "user_level", notification.Params["user_level"].Value<string>()),
                    Title    = _loca.GetString("friends_invite_title"),
                    Id       = notification.Id,
                    InviteId = notification.Params["id"].ToObject<MongoId>()
                });
            });

            // Another user accepted our invite: refreshes the friend list and shows a popup whose
            // OK callback does nothing, so pressing it just closes the popup.
            notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_INVITE_ACCEPTED, (notification) =>
            {
                _manager.RefreshFriends();
                return new NotificationConfig(typeof(StandardBackendNotification), new NotificationButton[]
                {
                    new NotificationButton(_loca.GetString("alert_button_ok"), OnFriendInviteAcceptedClosed, NotificationButtonType.Blue),
                }, new BackendNotificationData
                {
                    Content = _loca.GetString("friend_invite_accepted_notification_text", "user", notification.Params["username"].ToString().ReplaceHtmlChars()),
                    Title   = _loca.GetString("friend_invite_accepted_notification_title"),
                    Icon    = "icon_hands",
                    Id = notification.Id
                });
            });

            // Another user declined our invite: refreshes the friend list and shows a popup with a
            // null OK callback.
            notifications.AddNotificationHandler(NOTIFICATION_BE_FRIEND_INVITE_DECLINED, (notification) =>
            {
                _manager.RefreshFriends();
                return new NotificationConfig(typeof(StandardBackendNotification), new NotificationButton[]
                {
                    new NotificationButton(_loca.GetString("alert_button_ok"), null, NotificationButtonType.Blue),
                }, new BackendNotificationData
                {
                    Content = _loca.GetString("notification_friend_decline_body", "userName", notification.Params["username"].ToString().ReplaceHtmlChars()),
                    Title   = _loca.GetString("notification_friend_decline_title"),
                    Icon    = "freundschaftkündigen",
                    Id = notification.Id
                });
            });
        }

        /// <summary>
        /// Removes only the service subscriptions; the three notification handlers registered in
        /// Initialize are left in place here.
        /// </summary>
        public void DeInitialize()
        {
            _service.createInvite.OnComplete -= createInvite_OnComplete;
            _service.createInvite.OnError    -= createInvite_OnError;

            _service.acceptInvite.OnComplete -= acceptInvite_OnComplete;
            _service.acceptInvite.OnError    -= acceptInvite_OnError;

            _service.deleteInvite.OnComplete -= deleteInvite_OnComplete;
            _service.deleteInvite.OnError    -= deleteInvite_OnError;

            _service.getFriendSuggestions.OnComplete -= getFriendSuggestions_OnComplete;
            _service.getFriendSuggestions.OnError    -= getFriendSuggestions_OnError;
        }

        /// <summary>
        /// Create an invite for a friend by its name. Shows the result as popup.
        /// </summary>
        /// <param name="name">The name to create an invite for.</param>
        public void CreateInvite(string name)
        {
            // Fire-and-forget; the outcome is handled later in createInvite_OnComplete or
            // createInvite_OnError.
            _service.CreateInvite(name);
        }

        /// <summary>
        /// Opens a dialog to invite a friend
        /// </summary>
        public void OpenFriendInvite()
        {
            // With no free friend slot left, a plain text message is shown instead of the input
            // dialog.
            if (_manager.HasFriendSlotsLeft)
            {
                // The first button passes the typed name on to CreateInvite through
                // OnInviteClosed. The second button requests friend suggestions from the server.
                _bus.Publish(new ShowPopupMessage(this, typeof(FriendInviteNotification), new[]
                {
                    new NotificationButton(_loca.GetString("friend_invite_phase_1_further"), OnInviteClosed),
                    new NotificationButton(_loca.GetString("friend_invite_suggest_friends"), OnSuggestFriends)
                }, new StandardNotificationData
                {
                    Title = _loca.GetString("friend_invite_title")
                }));
            }
            else
            {
                _bus.Publish((ShowPopupMessage) new ShowTextMessage(this, _loca.GetString("friend_invite_max_slots_reached_content"), _loca.GetString("friend_invite_max_slots_reached_title"), "beratheradon"));
            }
        }

        /// <summary>
        /// Prompts the user if the given friend's invite should be accepted.
        /// </summary>
        /// <param name="friend"></param>
        public void AcceptInvite(IFriend friend)
        {
            // Both buttons read the friend back from the FriendNotificationData attached here.
            // Accept goes to OnFriendInviteAccept, and decline goes to OnDeleteFriendInviteAccept,
            // which deletes the invite.
            _bus.Publish(new ShowPopupMessage(this, typeof(StandardNotification), new[]
                {
                    new NotificationButton(_loca.GetString("button_accept_friend"), OnFriendInviteAccept, NotificationButtonType.Blue),
                    new NotificationButton(_loca.GetString("button_decline_friend"), OnDeleteFriendInviteAccept, NotificationButtonType.Blue)
                },
                new FriendNotificationData
                {
                    Title = _loca.GetString("friends_invite_title"),
                    Content = _loca.GetString("friends_invite_message", "user", friend.Name),
                    Friend = friend,
                    Icon = "avatars/" + friend.AvatarId
                }));
        }

        /// <summary>
        /// Prompts the user if the given friend's invite should be deleted.
        /// </summary>
        /// <param name="friend"></param>
        public void DeleteInvite(IFriend friend)
        {
            // Single confirmation button; it uses the same delete callback as the decline button
            // in AcceptInvite.
            _bus.Publish(new ShowPopupMessage(this, typeof(StandardNotification), new[]
            {
                new NotificationButton(_loca.GetString("alert_button_yes"), OnDeleteFriendInviteAccept,NotificationButtonType.Blue)
            },
                new FriendNotificationData
                {
                    Title   = _loca.GetString("friends_delete_invite_title"),
                    Content = _loca.GetString("friends_delete_invite_message", "user", friend.Name),
                    Friend  = friend,
                    Icon = "avatars/" + friend.AvatarId
                }));
        }

        public void FriendNewsReceived(Backend.GetFriendNewsResponse result)
        {
            // Stores the server's count so that later accept completions decrement from it.
            _currentInvites = result.CurrentInvites;
            _bus.Publish(new FriendInvitesReceivedMessage(this, result.CurrentInvites));
        }
        #endregion

        #region Private Methods

        private void OnInviteClosed(INotification notification)
        {
            // The cast relies on OpenFriendInvite having opened the popup as a
            // FriendInviteNotification, whose input field holds the name.
            CreateInvite(((FriendInviteNotification) notification).InputField.text);
        }

        private void createInvite_OnComplete(ValidateInviteResult response)
        {
            // A message that stays null means no popup is shown for this state.
            string message = null;
            string icon = "freundschaftkündigen";
            bool invalidUser = false;

            switch (response.State)
            {
                // These three states produce no popup, but FriendInvitedMessage is still published
                // below.
                case ValidateInviteState.New:
                case ValidateInviteState.Deleted:
                case ValidateInviteState.UserInvited:
                    break;
                case ValidateInviteState.Occupied:
                    message = _loca.GetString("friend_invite_view_model_slot_occupied",
                        "player", response.Username);
                    break;
                case ValidateInviteState.Invite:
                    message = _loca.GetString("friend_invite_view_model_already_in_list",
                        "player", response.Username);
                    icon = "success";
                    break;
                case ValidateInviteState.Accepted:
                    message = _loca.GetString("friend_invite_view_model_friendship_list",
                        "player", response.Username);
                    icon = "success";
                    break;
                case ValidateInviteState.Amount:
                    message = _loca.GetString("friend_invite_view_model_too_many_friends",
                        "player", response.Username);
                    break;
                case ValidateInviteState.Blocked:
                    message = _loca.GetString("friend_invite_view_model_blocked");
                    break;
                case ValidateInviteState.ConnectionError:
                    message = _loca.GetString("generic_connection_error_action");
                    icon    = "fehlt";
                    break;
                case ValidateInviteState.Friendfeature:
                    message = _loca.GetString("friend_invite_friend_feature_disabled");
                    icon    = "fehlt";
                    break;
                // Any state not listed above is treated as an unknown user. That is the only case
                // where invalidUser is set.
                default:
                    message = _loca.GetString("friend_invite_view_model_unknown_user");
                    icon    = "fehlt";
                    invalidUser = true;
                    break;
            }

            if (message != null)
            {
                NotificationConfig config;
                // The two configs differ only in the OK callback: for an unknown user, OK reopens
                // the invite dialog so the name can be retyped.
                if (invalidUser)
                {
                    config = new NotificationConfig(typeof(StandardNotification), new NotificationButton[] {
                        new NotificationButton(_loca.GetString("alert_button_ok"), OnValidateMessageClosed, NotificationButtonType.Blue)
                    }, new StandardNotificationData
                    {
                        Title = _loca.GetString("friend_invite_title"),
                        Content = message,
                        Icon = icon,
                    });
                }
                else
                {
                    config = new NotificationConfig(typeof(StandardNotification), new NotificationButton[] {
                        new NotificationButton(_loca.GetString("alert_button_ok"),null, NotificationButtonType.Blue)
                    }, new StandardNotificationData
                    {
                        Title = _loca.GetString("friend_invite_title"),
                        Content = message,
                        Icon = icon,
                    });
                }
                _bus.Publish(new ShowPopupMessage(this, config));
            }

            // Published for every response, whether or not a popup was shown.
            _bus.Publish(new FriendInvitedMessage(this));

        }

        private void OnValidateMessageClosed(INotification notification)
        {
            // Goes back through OpenFriendInvite, so the free-slot check runs again before the
            // dialog reappears.
            OpenFriendInvite();
        }

        private void OnSuggestFriends(INotification notification)
        {
            _service.GetFriendSuggestions();
        }

        /// <summary>
        /// A non-empty list is shown as a suggestion list with a cancel button. An empty list
        /// (Count 0) shows a "none found" popup instead.
        /// </summary>
        private void getFriendSuggestions_OnComplete(List<VOFriendSuggestion> response)
        {
            NotificationConfig config;
            if (response.Count > 0)
            {
                config = new NotificationConfig(typeof(FriendSuggestionsNotification), new NotificationButton[] {
                    new NotificationButton(_loca.GetString("alert_button_cancel"), null, NotificationButtonType.Blue)
                }, new FriendSuggestionsNotificationData
                {
                    Title = _loca.GetString("popup_friend_suggestions_title"),
                    FriendSuggestions = response,
                });
            }
            else
            {
                config = new NotificationConfig(typeof(StandardNotification), new NotificationButton[] {
                    new NotificationButton(_loca.GetString("alert_button_ok"), null, NotificationButtonType.Blue)
                }, new StandardNotificationData
                    {
                        Title = _loca.GetString("popup_no_friend_suggestions_found_title"),
                        Content = _loca.GetString("popup_no_friend_suggestions_found_content"),
                        Icon = "fehlt",
                    }
                );
            }
            _bus.Publish(new ShowPopupMessage(this, config));
        }

        private void OnFriendInviteAccept(INotification notification)
        {
            // InviteId comes from the friend attached to the popup data in AcceptInvite.
            _service.AcceptInvite(((FriendNotificationData) notification.GetData()).Friend.InviteId);
        }

        /// <summary>
        /// A failed accept shows an error only when Reason is Deleted or Amount; other failure
        /// reasons show nothing. The counter is decremented after every completion, success or not.
        /// For example, with 3 pending invites any accept result gives 2, and that value is
        /// republished.
        /// </summary>
        private void acceptInvite_OnComplete(AcceptInviteResult response)
        {
            if (!response.Success)
            {
                if (response.Reason == ValidateInviteState.Deleted)
                {
                    ShowError(_loca.GetString("friends_invite_returned_text"));
                }
                else if (response.Reason == ValidateInviteState.Amount)
                {
                    ShowError(_loca.GetString("friends_your_list_full_text"));
                }
            }
            _currentInvites--;
            _bus.Publish(new FriendInvitesReceivedMessage(this, _currentInvites));
        }

        private void OnDeleteFriendInviteAccept(INotification notification)
        {
            // Shared by the decline button in AcceptInvite and the yes button in DeleteInvite.
            _service.DeleteInvite(((FriendNotificationData) notification.GetData()).Friend.InviteId);
        }

        private void deleteInvite_OnComplete(bool response)
        {
            // The boolean result is not inspected; FriendRemovedMessage is published for either
            // value.
            _bus.Publish(new FriendRemovedMessage(this));
        }

        /// <summary>
        /// Create and suggestion failures are logged at the default level, while accept and decline
        /// failures are logged at DEBUG.
        /// </summary>
        private void createInvite_OnError(Core.WebServices.WebError obj)
        {
            Logger.Log("[Friends]Create Invite failed: " + obj.message);
        }

        private void OnBackendFriendInviteAccept(INotification notification)
        {
            // The id was stored as a MongoId from the notification's "id" param and is converted
            // to string for the service call.
            _service.AcceptInvite((string) ((FriendInviteNotificationData) notification.GetData()).InviteId);
        }

        private void OnFriendInviteDecline(INotification notification)
        {
            // Declining a backend invite deletes it through the same service request used for
            // removing invites.
            _service.DeleteInvite((string) ((FriendInviteNotificationData) notification.GetData()).InviteId);
        }

        private void deleteInvite_OnError(Core.WebServices.WebError obj)
        {
            Logger.Log("[Friends]Decline Invite failed: " + obj.message, LogLevel.DEBUG);
        }

        private void acceptInvite_OnError(Core.WebServices.WebError obj)
        {
            Logger.Log("[Friends]Accept invite failed: " + obj.message, LogLevel.DEBUG);
        }

        private void getFriendSuggestions_OnError(Core.WebServices.WebError error)
        {
            Logger.Log("[Friends]Fetching of friend suggestions failed: " + error.message);
        }

        private void OnFriendInviteAcceptedClosed(INotification notification)
        {
        }

        private void ShowGenericError()
        {
            ShowError(_loca.GetString("generic_connection_error_action"));
        }

        private void ShowError(string message)
        {
            _bus.Publish((ShowPopupMessage) new ShowErrorMessage(this, message));
        }
        #endregion
    }
}
