/*
 * Keeps the player's friend list in step with the backend and passes changes on over the message
 * bus. InitializeSelf attaches reply handlers to the shared FriendsService, starts the invite,
 * visit and message helpers, and subscribes to simulation ticks and park simulations. Each tick
 * requests friend news, and the reply goes to all three helpers. A friends reply replaces the
 * cached list and updates the friend count. It also shows a level-up popup for each friend whose
 * level rose since the previous list, then publishes FriendsChangedMessage. Gifts reported by a
 * park simulation become one popup naming their senders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Friends.Backend;
using GalsaNia.Quatatia.Modules.Friends.ManagerHelper;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Level;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class FriendsManager : InitializableService, IFriendsManager 
	{
		#region ManagerHelper 

		/// <summary>
		/// Built in the constructor with this manager passed in. They are initialized in
		/// InitializeSelf and deinitialized in DeInitializeSelf along with the manager.
		/// </summary>
		private FriendInviteManager _invites;
		private FriendVisitManager _visits;
		private FriendMessagesManager _messages;

		public IFriendInviteManager Invites
		{
			get { return _invites; }
		}
		public IFriendVisitManager Visits
		{
			get { return _visits; }
		}

		public IFriendMessagesManager Messages
		{
			get { return _messages; }
		}

		#endregion

		private FriendsService _service;

		private IGameConstants _gameConstants;
		private ILocalization _loca;
		private IBackendNotificationManager _notifications;
		private IUserLevelProvider _userProvider;
		private IStatistics _statistics;

	    private IUserFriendsInfo _friendsInfo;
		
		public IUserFriendsInfo FriendsInfo { get { return _friendsInfo; } }

		/// <summary>
		/// Friends from the latest getFriends reply. It is null until the first reply, so that
		/// reply shows no level-up popups.
		/// </summary>
		private List<IFriend> _friends;

		public FriendsManager( FriendsService service, 
            IMessageBus bus, 
            IGameConstants gameConstants, 
            ILocalization loca, 
            IBackendNotificationManager notifications, 
            IInstanceManager instanceManager, 
            IUserLevelProvider userLevel,
            IStatistics statistics,
            ParkSimulator parkSim,
            IUserFriendsInfo friendsInfo
            ) : base(bus)
		{
		    _service = service;
			
			_gameConstants = gameConstants;

			_loca = loca;
			
			_notifications = notifications;
			_userProvider = userLevel;
			_statistics = statistics;
		    _friendsInfo = friendsInfo;

			// Each helper gets the same service and bus plus this manager, so all of them share
			// one set of backend call objects.
			_invites = new FriendInviteManager(service, bus, loca, this, statistics);
			_visits = new FriendVisitManager(service, bus, this, instanceManager, loca);
			_messages = new FriendMessagesManager(service, bus, this, loca);
		}

        public override int PriorityNum { get { return 9; } }

        /// <summary>
        /// Set from the total in each friends reply, not from the number of entries received.
        /// </summary>
        public int CurrentFriendCount { get; private set; }
		
        /// <summary>
        /// True while MaxFriendSlots exceeds that total, e.g. 5 slots and 4 friends give true,
        /// while 5 and 5 give false.
        /// </summary>
        public bool HasFriendSlotsLeft { get { return _friendsInfo.MaxFriendSlots > CurrentFriendCount; } }

		/// <summary>
		/// Attaches the backend handlers, starts the helpers, polls the friend news on every
		/// simulation tick and requests the friend list. IsInitializedSelf is set through
		/// getFriends_OnComplete, once that list has arrived.
		/// </summary>
		protected override void InitializeSelf()
		{
			_service.getFriendNews.OnComplete += getFriendNews_OnComplete;
			_service.getFriendNews.OnError += getFriendNews_OnError;

			_service.getFriends.OnComplete += getFriends_OnComplete;
			_service.getFriends.OnError += getFriends_OnError;

			_service.updateNote.OnComplete += updateNote_OnComplete;
			_service.updateNote.OnError += updateNote_OnError;

			_invites.Initialize(_notifications);
			_visits.Initialize();
			_messages.Initialize();

			// Both subscriptions are handed to AddSubscribtionForCleanup instead of being removed
			// in DeInitializeSelf. Every SimTickMessage queues one friend news request.
			AddSubscribtionForCleanup(_bus.Subscribe<SimTickMessage>(OnSimTick));
			AddSubscribtionForCleanup(_bus.Subscribe<ParkBackendSimulationMessage>(OnParkSimulation));

			RefreshFriends();
		}

		/// <summary>
		/// Joins names with commas and puts the localized "and" before the last one. ["A","B","C"]
		/// gives "A, B and C", ["A","B"] gives "A and B", a single name stands alone, and an empty
		/// array gives an empty string.
		/// </summary>
		private string ConcatUsernames(string[] usernames)
		{
			string names = string.Empty;
			for (int i = 0; i < usernames.Length; i++)
			{
				names += usernames[i];
				// When i+2 equals the length the next name is the last, so "and" goes here instead
				// of a comma.
				if ((i+2) == usernames.Length)
				{
					names = names + " " + _loca.GetString("and") + " ";
				}
				else if ((i+1) < usernames.Length)
				{
					names += ", ";
				}
			}
			return names;
		}
		
		protected override void DeInitializeSelf()
		{
			_service.getFriendNews.OnComplete -= getFriendNews_OnComplete;
			_service.getFriendNews.OnError -= getFriendNews_OnError;

            _service.getFriends.OnComplete -= getFriends_OnComplete;
			_service.getFriends.OnError -= getFriends_OnError;

			_service.updateNote.OnComplete -= updateNote_OnComplete;
			_service.updateNote.OnError -= updateNote_OnError;

		    _invites.DeInitialize();
		    _visits.DeInitialize();
			_messages.DeInitialize();
		}
        
        /// <summary>
        /// Asks for up to MaxFriendSlots friends starting at offset 0. The answer arrives in
        /// getFriends_OnComplete.
        /// </summary>
        public void RefreshFriends()
        {
            _service.GetFriends(_friendsInfo.MaxFriendSlots, 0);
        }

        /// <summary>
        /// A successful reply publishes FriendNoteChangedMessage; a failure is only logged.
        /// </summary>
        public void UpdateNote(string id, string note)
        {
            _service.UpdateNote(id, note);
        }


        public void OnSimTick(SimTickMessage message)
		{
		    _service.GetFriendNews();
		}

        /// <summary>
        /// The gifts that friends sent since the last simulation show in one popup naming the
        /// senders.
        /// </summary>
        private void OnParkSimulation(ParkBackendSimulationMessage message)
        {
            var usernames = message.Simulation.GiftsInfo;
            if (usernames != null && usernames.Any())
            {
                // Each sender becomes one FriendGift entry, and the same names, joined by
                // ConcatUsernames, form the content title.
                _bus.Publish(new ShowPopupMessage(this, typeof(FriendGiftReceivedNotification), null, new FriendGiftReceivedNotificationData
                {
                    Title = _loca.GetString("popup_friend_gift_received_title"),
                    ContentTitle = ConcatUsernames(usernames.ToArray()),
                    Content = _loca.GetString("popup_friend_gift_received_text"),
                    Gifts = usernames.Select(each => new FriendGift(each)).ToList()
                }));
            }
        }

        /// <summary>
        /// Sends the localized connection error text through the same bus path as any other error.
        /// </summary>
        private void ShowGenericError()
        {
            ShowError(_loca.GetString("generic_connection_error_action"));
        }

        private void ShowError(string message)
        {
            _bus.Publish(new ShowErrorMessage(this, message));
        }

	    /// <summary>
	    /// The content fills the user and level placeholders from the new friend entry, so it shows
	    /// the level just reached.
	    /// </summary>
	    private void ShowLevelUpMessage(IFriend friend)
	    {
            var levelUpConfig = new NotificationConfig(typeof(FriendLevelUpNotification), 
                                new NotificationButton(_loca.GetString("alert_button_ok")),
                                new FriendLevelUpNotificationData()
                                {
                                    Content = _loca.GetString("friend_level_up_popup_content", 
                                    "user", friend.Name, "level", friend.FriendLevel.ToString())
                                });

            _bus.Publish(new ShowPopupMessage(this, levelUpConfig));
	    }

	    #region BackendResponseHandling

		/// <summary>
		/// The same news reply goes to visits, invites and messages, in that order.
		/// </summary>
		private void getFriendNews_OnComplete(GetFriendNewsResponse result)
		{
			 _visits.FriendNewsReceived(result);
			_invites.FriendNewsReceived(result);
			_messages.FriendsNewsReceived(result);
		}

		/// <summary>
		/// A failed news request is dropped; the next tick queues another one.
		/// </summary>
		private void getFriendNews_OnError(WebError error)
		{

		}

		/// <summary>
		/// Level-ups are found by matching old and new entries on Id. A friend missing from either
		/// list is skipped, and a friend whose FriendLevel rose, e.g. from 2 to 3, gets one popup.
		/// </summary>
		private void getFriends_OnComplete(GetFriendsResult result)
		{
            if (_friends != null)
            {
                foreach (var oldFriend in _friends)
                {
                    foreach (var friend in result.data)
                    {
                        if (friend.Id == oldFriend.Id)
                        {
                            if (oldFriend.FriendLevel < friend.FriendLevel)
                            {
                                ShowLevelUpMessage(friend);
                            }
                            break;
                        }
                    }
                }
            }
            // The list is replaced after the comparison, so the next reply is compared against
            // this one.
            _friends = result.data.Cast<IFriend>().ToList();
		    CurrentFriendCount = result.total;
            _bus.Publish(new FriendsChangedMessage(this, _friends, result.total, result.friend_jobs));
            // Set on every successful reply. A failed request only logs and leaves the flag as it
            // was.
            IsInitializedSelf = true;
		}

		private void getFriends_OnError(WebError obj)
		{
			Logger.Log("[Friends]GetFriends failed: " + obj.message, LogLevel.ERROR);
		}

		private void updateNote_OnError(WebError error)
		{
			Logger.Log("[Friends]Update friend note failed: " + error.message, LogLevel.ERROR);
		}

		private void updateNote_OnComplete(UpdateNoteResult response)
		{
			_bus.Publish(new FriendNoteChangedMessage(this));
		}

		#endregion
	}

}
