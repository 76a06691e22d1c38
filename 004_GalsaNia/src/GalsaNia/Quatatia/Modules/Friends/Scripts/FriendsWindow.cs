/*
 * Window listing the player's friends as swipeable pages of slots, with a details panel and
 * buttons to visit, remove, invite and pay for extras. Init subscribes to friend, invite, message
 * and user-name bus messages and asks the friends manager to refresh. A FriendsChangedMessage
 * rebuilds the slot list through RefreshFriendSlots, and the content provider fills each visible
 * FriendViewModel through UpdateFriendSlot and ResetFriendSlot. Paid actions build a command from
 * a buy option and show its confirmation popup; on confirm they execute the request and refresh
 * again. A change-name popup appears while the username is not validated, and its result comes
 * back as a UserNameChangedMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Shop.Scripts;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using UnityEngine.UI;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Friends.Payment;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	public class FriendsWindow : BaseWindow
	{
		public SwipeListConfig SwipeListConfig;
		private SwipeListContentProvider<FriendViewModel, FriendSlot> _pageContentProvider;
		public FriendDetails Details;
		public Text CurrentFriendPoints;
		public Button HandleAllFriends;

		private enum WindowState
		{
			Friends,
			Blocked
		}


		public FriendsWindow ()
		{
		}




		/// <summary>
		/// The provider is created once and wired to the slot callbacks, so repeated OnAwake calls
		/// keep the same instance.
		/// </summary>
		public override void OnAwake ()
		{
			base.OnAwake ();

			if (_pageContentProvider == null) {
				_pageContentProvider = new SwipeListContentProvider<FriendViewModel, FriendSlot> (SwipeListConfig) {
					UpdateDelegate = UpdateFriendSlot,
					ResetDelegate = ResetFriendSlot
				};
			}  
		}

		protected override void registerServices()
		{
			base.registerServices ();

			_loca = _serviceLocator.GetService<ILocalization>();
			_manager = _serviceLocator.GetService<IFriendsManager> ();
			_userManager = _serviceLocator.GetService<IUserManager>() as UserManager;
			_settingsManager = _serviceLocator.GetService<ISettingsManager> ();
			_products = _serviceLocator.GetService<IProductManager> ();
			_paymentManager = _serviceLocator.GetService<IPaymentManager> ();

		}

		private IFriendsManager _manager;
		private int _handleAllFriendsCount;
		private ILocalization _loca;
		private UserManager _userManager;
		private ISettingsManager _settingsManager;
		private IProductManager _products;
		private IPaymentManager _paymentManager;
		private List<IFriend> _friends;

		protected override void Init ()
		{
			base.Init ();

			// Starts with an empty slot list so the swipe list has a provider before the first
			// FriendsChangedMessage arrives.
			_pageContentProvider.UpdateData (new List<FriendSlot>(), false);
			SwipeListConfig.UpdateDataProvider (_pageContentProvider);

			AddSubscribtionForCleanup (_bus.Subscribe<FriendsChangedMessage> (OnFriendsChanged));
			AddSubscribtionForCleanup (_bus.Subscribe<FriendRemovedMessage> (OnFriendRemoved));
			AddSubscribtionForCleanup (_bus.Subscribe<FriendInvitedMessage> (OnFriendInvited));
			AddSubscribtionForCleanup (_bus.Subscribe<UserNameChangedMessage> (OnUserNameChanged));
			AddSubscribtionForCleanup (_bus.Subscribe<FriendMessagesReceivedMessage> (OnMesssagesReceived));
			AddSubscribtionForCleanup (_bus.Subscribe<FriendInvitesReceivedMessage> (OnInvitesReceived));

			// RefreshFriends is looked up and invoked by reflection on the manager's runtime type,
			// with no arguments.
			_manager.GetType().GetMethod("RefreshFriends").Invoke(_manager, new object[]{});

			// The coin text shows the formatted count of product_friend_point.
			CurrentFriendPoints.text = _loca.GetString ("friends_window_friend_coins", "coin_count", StringUtils.FormatNumber(_products.GetProductCount ("product_friend_point")));

			// Each Init shows the change-name popup until the username is validated; its confirm
			// button submits the typed name.
			if (!_settingsManager.Settings.UsernameValidated) {

				NotificationConfig notification = new NotificationConfig (
					typeof(ChangeUserNameNotification),
					new NotificationButton(_loca.GetString("alert_button_confirm"), OnChangeNameSubmit, GalsaNia.Quatatia.Modules.Notifications.NotificationButtonType.Blue), 
					new StandardNotificationData {
						Title = _loca.GetString("popup_change_name_title"),
						OnClose = OnChangeUserNotificationClosed,
						Content = _loca.GetString("popup_change_user_name_description")
					}); 

				_bus.Publish<ShowPopupMessage> (new ShowPopupMessage (this, notification));

			}
		}

		/// <summary>
		/// Reads the typed name from the popup's input label; the outcome is handled in
		/// OnUserNameChanged.
		/// </summary>
		private void OnChangeNameSubmit(INotification notification)
		{

			ChangeUserNameNotification notify = (ChangeUserNameNotification)notification;
			string newName = notify.InputLabel.text;

			_userManager.ChangeUserName (newName);
		}

		/// <summary>
		/// Closing the name popup also closes this window when friend requests are disabled in
		/// settings.
		/// </summary>
		private void OnChangeUserNotificationClosed(INotification notification)
		{
			if (!_settingsManager.Settings.AllowFriendRequests) {
				OnCloseClicked ();
			}
		}

		public void ShowShop()
		{
			_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.ShowBalance, null, true, true, true, null));
		}

		/// <summary>
		/// The FriendViewModel on an ancestor of the clicked object identifies whose invite is
		/// accepted; DeleteInvite uses the same lookup.
		/// </summary>
		public void AcceptInvite(GameObject go)
		{
			FriendViewModel vm = go.GetComponentInParent<FriendViewModel> ();
			_manager.Invites.AcceptInvite (vm.FriendSlot.Friend);
		}

		public void DeleteInvite(GameObject go)
		{
			FriendViewModel vm = go.GetComponentInParent<FriendViewModel> ();
			_manager.Invites.DeleteInvite (vm.FriendSlot.Friend);
		}

		public void OnVisitFriend()
		{
			// Does nothing when the details panel shows no friend; otherwise it starts the visit
			// and closes this window.
			if (Details.Friend != null) {
				_manager.Visits.VisitFriend (Details.Friend);

				OnCloseClicked ();
			}
		}

		public void OnCompleteAllJobs()
		{
			// Uses _friends from the last FriendsChangedMessage. The request runs only after the
			// player confirms, and a refresh follows it.
			var buyOption = _paymentManager.GetBuyOption ("complete_all_friend_jobs");
			CompleteAllFriendJobsRequestCommand cmd = new CompleteAllFriendJobsRequestCommand (_friends, buyOption);

			cmd.ShowConfirmationPopup (Loca.Get("popup_help_all_friends_title"), Loca.Get ("popup_help_all_friends_content"), (notification) => {
				_paymentManager.ExecuteRequest (cmd);

				_manager.RefreshFriends ();

			}, "berateradon", null, "alert_button_yes");
		}

		public void OnSlotClicked(FriendViewModel vm)
		{
			// An Open slot starts an invite. A Closed slot offers to buy one more friend slot
			// after confirmation. Any other state shows the slot's friend in the details panel.
			if (vm.FriendSlot.State == FriendSlotState.Open) {
				//open
				_manager.Invites.OpenFriendInvite();

			} else if (vm.FriendSlot.State == FriendSlotState.Closed) {
				//extend
						var buyOption = _paymentManager.GetBuyOption ("extend_max_friends");
						ExtendMaxFriendSlotsCommand cmd = new ExtendMaxFriendSlotsCommand (_manager.FriendsInfo, buyOption);
						
						cmd.ShowConfirmationPopup (Loca.Get("friend_window_extend_popup_title"), Loca.Get ("friend_window_extend_popup_content"), (notification) => {
							_paymentManager.ExecuteRequest (cmd);
							
							_manager.RefreshFriends ();
							
						}, "berateradon", null, "alert_button_yes");

			} else {
				//show detail
				Details.Friend = vm.FriendSlot.Friend;
			}
		}

		public void OnEmptySlotClicked(GameObject go)
		{
			// Calls OpenFriendInvite by reflection, the same action as clicking an Open slot.
			_manager.GetType().GetMethod("OpenFriendInvite").Invoke(_manager, null);

		}

		public void OnRemoveClicked (FriendViewModel vm)
		{
			// Slots without a friend are ignored. Only Accepted friends and UserInvited invites
			// get a confirmation popup; any other state does nothing.
			if (vm.FriendSlot.Friend == null) {
				return;
			}

			string title = null;
			string message = null;

			if (vm.FriendSlot.Friend.State == FriendState.Accepted) {

				title = _loca.GetString ("friend_delete_friend_notification_title");
				message = _loca.GetString ("friend_delete_friend_notification_text", "user", StringUtils.ReplaceHtmlChars(vm.FriendSlot.Friend.Name));
				
			} else if (vm.FriendSlot.Friend.State == FriendState.UserInvited) {
				
				title = _loca.GetString ("friend_delete_friend_invite_notification_title");
				message = _loca.GetString ("friend_delete_friend_invite_notification_text", "user", StringUtils.ReplaceHtmlChars(vm.FriendSlot.Friend.Name));
				
			}

			// Yes triggers OnDeleteConfirmed, which reads the friend back from
			// FriendNotificationData; No has no callback.
			if (title != null && message != null) {

				NotificationConfig notification = new NotificationConfig (
					typeof(StandardNotification),
					new NotificationButton(_loca.GetString("alert_button_yes"), OnDeleteConfirmed, GalsaNia.Quatatia.Modules.Notifications.NotificationButtonType.Blue), 
					new NotificationButton(_loca.GetString("alert_button_no"), null, GalsaNia.Quatatia.Modules.Notifications.NotificationButtonType.Blue),
					new FriendNotificationData {
						Title = title,
						Content = message,
						Friend = vm.FriendSlot.Friend,
						Icon = "berateradon",
					}); 
				
				_bus.Publish<ShowPopupMessage> (new ShowPopupMessage (this, notification));
			}
		}


		public void ToggleFriendFeature()
		{
		}



		private void RefreshFriendSlots(IEnumerable<IFriend> friends, int handleAllCount)
		{
			// Counts accepted friends not yet helped according to their relation; the help-all
			// button is visible only while that count is above zero.
			_handleAllFriendsCount = friends.Count (each => each.State == FriendState.Accepted && !each.Relation.HelpedFriend (each.Id));

			if (HandleAllFriends != null) {
				HandleAllFriends.gameObject.SetActive (_handleAllFriendsCount > 0);
			}

			// Slots are ordered as filled slots first, then open slots up to MaxFriendSlots.
			List<FriendSlot> friendSlots = new List<FriendSlot>();

			foreach (IFriend friend in friends) {
				friendSlots.Add(new FriendSlot(FriendSlotState.Filled, friend));
			}

			int emptyCount = _manager.FriendsInfo.MaxFriendSlots - friends.Count ();
			
			for (int i = 0; i < emptyCount; i++) {
				friendSlots.Add(new FriendSlot(FriendSlotState.Open, null));
			}

			// A Closed purchase slot is appended only when the total is a multiple of six.
			// Example: 4 friends with MaxFriendSlots 6 give 2 open slots and a total of 6, so a
			// seventh, Closed slot is added. With MaxFriendSlots 7 the total is 7 and none is
			// added.
			int slotCount = friendSlots.Count () % 6;
			if (slotCount == 0) {
				friendSlots.Add(new FriendSlot(FriendSlotState.Closed, null));
			}

			_pageContentProvider.UpdateData (friendSlots, false);
			SwipeListConfig.UpdateDataProvider (_pageContentProvider);

		}

		/// <summary>
		/// The unread state is queried only for slots that hold a friend.
		/// </summary>
		private void UpdateFriendSlot (FriendViewModel vm, FriendSlot data, int index)
		{
			vm.FriendSlot = data;

			if (data.Friend != null) {

				vm.HasUnreadMessages = _manager.Messages.FriendHasUnreadMessages (data.Friend);

			}
		}


		/// <summary>
		/// Used for slots with no data: they show as Closed, with the extend_max_friends buy option
		/// as their unlock price.
		/// </summary>
		private void ResetFriendSlot (FriendViewModel vm, int index)
		{
			vm.UnlockPrice = _paymentManager.GetBuyOption ("extend_max_friends");
			vm.FriendSlot = new FriendSlot (GalsaNia.Quatatia.Modules.Friends.FriendSlotState.Closed, null);
		}

		private void OnFriendsChanged (FriendsChangedMessage msg)
		{
			RefreshFriendSlots (msg.Friends, msg.HandleAllFriendsCount);
			// The details panel shows the friend in the first slot of the current page, or null if
			// that slot is open.
			Details.Friend = _pageContentProvider.GetComponentsForCurrentPage ().First ().FriendSlot.Friend;
			_friends = msg.Friends.ToList ();
		}

		/// <summary>
		/// Accepted friends and pending invites are both removed through Invites.DeleteInvite.
		/// </summary>
		private void OnDeleteConfirmed (GalsaNia.Quatatia.Modules.Notifications.INotification notification)
		{
			var friend = (notification.GetData () as FriendNotificationData).Friend;
			_manager.Invites.DeleteInvite (friend);
		}

		/// <summary>
		/// Removals, sent invites and received invites only request a refresh; the slot list itself
		/// is rebuilt only in OnFriendsChanged.
		/// </summary>
		private void OnFriendRemoved (FriendRemovedMessage msg)
		{
			_manager.RefreshFriends ();
		}

		private void OnFriendInvited (FriendInvitedMessage msg)
		{
			_manager.RefreshFriends ();
		}

		private void OnInvitesReceived (FriendInvitesReceivedMessage msg)
		{
			_manager.RefreshFriends ();
		}

		/// <summary>
		/// Only view models on the current page are updated, and slots without a friend are set to
		/// no unread messages.
		/// </summary>
		private void OnMesssagesReceived (FriendMessagesReceivedMessage message)
		{
			foreach (FriendViewModel vm in _pageContentProvider.GetComponentsForCurrentPage ()) {
				vm.HasUnreadMessages = vm.FriendSlot.Friend != null && _manager.Messages.FriendHasUnreadMessages (vm.FriendSlot.Friend);
					
			}
		}

		private void OnUserNameChanged(UserNameChangedMessage msg)
		{

			// user_exists and same_name reopen the name input popup with the same submit and close
			// handlers so the player can retry. Any other state is shown as success with the
			// returned username.
			if (msg.Response.State == "user_exists") {
				NotificationConfig notification = new NotificationConfig (
					typeof(ChangeUserNameNotification),
					new NotificationButton(_loca.GetString("alert_button_ok"), OnChangeNameSubmit, GalsaNia.Quatatia.Modules.Notifications.NotificationButtonType.Blue), 
					new StandardNotificationData {
						Title = _loca.GetString("popup_name_already_exists_title"),
						OnClose = OnChangeUserNotificationClosed,
						Content = _loca.GetString("popup_name_already_exists_description")
					}); 
				
				_bus.Publish<ShowPopupMessage> (new ShowPopupMessage (this, notification));

			}  else if (msg.Response.State == "same_name") {
				NotificationConfig sameName = new NotificationConfig (
					typeof(ChangeUserNameNotification),
					new NotificationButton(_loca.GetString("alert_button_ok"), OnChangeNameSubmit, GalsaNia.Quatatia.Modules.Notifications.NotificationButtonType.Blue), 
					new StandardNotificationData {
						Title = _loca.GetString("popup_name_same_name_title"),
						OnClose = OnChangeUserNotificationClosed,
						Content = _loca.GetString("popup_name_same_name_description")
					}); 
				
				_bus.Publish<ShowPopupMessage> (new ShowPopupMessage (this, sameName));
			} else {

				NotificationConfig notification = new NotificationConfig (
					typeof(GalsaNia.Quatatia.Modules.Notifications.StandardNotification),
					new NotificationButton(Loca.Get("alert_button_ok"), null, GalsaNia.Quatatia.Modules.Notifications.NotificationButtonType.Blue),
					new GalsaNia.Quatatia.Modules.Notifications.StandardNotificationData {
						Title = Loca.Get("popup_name_changed_successful_title"),
						Content = Loca.Get("popup_name_changed_successful_content", "name", msg.Response.Username),
						Icon = "icon_hands",
					});
				
				_bus.Publish<ShowPopupMessage> (new ShowPopupMessage (this, notification));

			}
		}
	}
}
