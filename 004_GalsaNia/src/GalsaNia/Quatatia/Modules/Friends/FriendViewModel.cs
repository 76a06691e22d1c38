/*
 * Fills one friend-list row from a FriendSlot. Assigning the FriendSlot property redraws the row
 * at once, as an open invite slot, a locked slot with its unlock price, or a friend whose request
 * state decides which buttons, texts and help indicator appear. Each Refresh first hides the four
 * help indicators and the level badge, and each branch then sets the remaining widgets itself. The
 * unread-news flag is stored apart from the slot, so it survives a slot change and is applied
 * again when a friend is shown.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends
{
    public class FriendViewModel : ViewModelBehavior
	{
		public Text Name;
		public Text Info;
		public Image Avatar;
        public Image NewsIcon;

        public Button AcceptButton;
		public Button DeleteButton;

        public GameObject LockedComponent;
        public Text UnlockPriceText;

        public Image InviteIcon;

	    public GameObject BothHelped;
        public GameObject UserHelped;
        public GameObject FriendHelped;
        public GameObject NooneHelped;

	    public Text CurrentFriendLevel;

        private bool _hasUnreadMessages;

		private FriendSlot _friendSlot;
		/// <summary>
		/// Setting this always runs Refresh, so every public widget reference must be wired before
		/// the first assignment.
		/// </summary>
		public FriendSlot FriendSlot
		{
			get
			{
				return _friendSlot;
			}
			set
			{
				_friendSlot = value;
				Refresh();
			}
		}

        /// <summary>
        /// Read only when a Closed slot is drawn, where its Amount becomes the unlock price label,
        /// so it must be assigned before such a slot is set.
        /// </summary>
        public IPrice UnlockPrice = null;

        public bool HasUnreadMessages
        {
            get
            {
                return _hasUnreadMessages;
            }

            // Shows or hides the news icon at once. Refresh later applies the stored value again
            // for friend slots, but hides the icon for Open and Closed slots whatever the flag
            // says.
            set
            {
                _hasUnreadMessages = value;
                NewsIcon.gameObject.SetActive(value);
            }
        }

		/// <summary>
		/// Open and Closed slots depend only on the slot state. Every other state reads
		/// FriendSlot.Friend, so a friend slot needs a non-null Friend.
		/// </summary>
		protected virtual void Refresh()
		{
            Info.gameObject.SetActive(true);

            BothHelped.SetActive(false);
            UserHelped.SetActive(false);
            FriendHelped.SetActive(false);
            NooneHelped.SetActive(false);

            // The badge is toggled through the parent of the level text, so the whole container
            // hides, not just the number.
            CurrentFriendLevel.transform.parent.gameObject.SetActive(false);

            if (FriendSlot.State == FriendSlotState.Open)
			{
			    Info.text = _serviceLocator.GetService<ILocalization>().GetString("friend_request_new_invite");
				Name.gameObject.SetActive(false);
				AcceptButton.gameObject.SetActive(false);
				DeleteButton.gameObject.SetActive(false);
				Avatar.gameObject.SetActive(false);
			    NewsIcon.gameObject.SetActive(false);
                LockedComponent.SetActive(false);
                InviteIcon.gameObject.SetActive(true);
			}
            else if (FriendSlot.State == FriendSlotState.Closed)
            {
                Info.text = string.Empty;
                Name.gameObject.SetActive(false);
                AcceptButton.gameObject.SetActive(false);
                DeleteButton.gameObject.SetActive(false);
                Avatar.gameObject.SetActive(false);
                NewsIcon.gameObject.SetActive(false);
                LockedComponent.SetActive(true);
                // Concatenating onto an empty string turns the amount into text, e.g. an Amount of
                // 250 shows "250".
                UnlockPriceText.text = string.Empty + UnlockPrice.Amount;
                InviteIcon.gameObject.SetActive(false);
            }
            else
            {
				Name.text = FriendSlot.Friend.Name;
                // Unread state set through HasUnreadMessages before this slot arrived is applied
                // here.
                NewsIcon.gameObject.SetActive(_hasUnreadMessages);
                LockedComponent.SetActive(false);
                InviteIcon.gameObject.SetActive(false);
				
				// A friend state outside the four cases leaves the text empty and keeps name,
				// buttons and avatar visible or hidden as the previous slot left them.
				string text = string.Empty;
				switch (FriendSlot.Friend.State)
				{
	                case FriendState.Accepted:
		                text = string.Empty;
		                Name.gameObject.SetActive(true);
		                AcceptButton.gameObject.SetActive(false);
		                DeleteButton.gameObject.SetActive(true);
		                Avatar.gameObject.SetActive(true);
	                    // Exactly one of the four help indicators is turned on: both directions,
	                    // only FriendHelped, only HelpedFriend, or neither. Both checks pass the
	                    // friend's Id to the relation.
	                    if (FriendSlot.Friend.Relation.FriendHelped(FriendSlot.Friend.Id) &&
	                        FriendSlot.Friend.Relation.HelpedFriend(FriendSlot.Friend.Id))
	                    {
	                        BothHelped.SetActive(true);
	                    }
	                    else if (FriendSlot.Friend.Relation.FriendHelped(FriendSlot.Friend.Id))
	                    {
	                        FriendHelped.SetActive(true);
	                    }
	                    else if (FriendSlot.Friend.Relation.HelpedFriend(FriendSlot.Friend.Id))
	                    {
	                        UserHelped.SetActive(true);
	                    }
	                    else
	                    {
	                        NooneHelped.SetActive(true);
	                    }

	                    // Only accepted friends show the level badge. FriendLevel is turned into
	                    // text by concatenation, e.g. 3 becomes "3".
	                    CurrentFriendLevel.transform.parent.gameObject.SetActive(true);
                        CurrentFriendLevel.text = FriendSlot.Friend.FriendLevel + string.Empty;
		                break;
	                // A deleted entry shows only a localized text naming the friend, with name,
	                // buttons and avatar hidden.
	                case FriendState.Deleted:
			            text = _serviceLocator.GetService<ILocalization>().GetString("friend_request_deleted", "friend_name", FriendSlot.Friend.Name);
			            Name.gameObject.SetActive(false);
			            AcceptButton.gameObject.SetActive(false);
			            DeleteButton.gameObject.SetActive(false);
			            Avatar.gameObject.SetActive(false);
		                break;
	                // Accept and Delete both show, with a localized text that fills friend_name.
	                case FriendState.FriendInvited:
			            text = _serviceLocator.GetService<ILocalization>().GetString("friend_request_friend_invited", "friend_name", FriendSlot.Friend.Name );
			            Name.gameObject.SetActive(false);
			            AcceptButton.gameObject.SetActive(true);
			            DeleteButton.gameObject.SetActive(true);
			            Avatar.gameObject.SetActive(false);
		                break;
	                // Only Delete shows. The text fills friend_name and invite_date, the date
	                // taken from the relation's Created value through DateUtils.DateOnlyString.
	                case FriendState.UserInvited:
			            text = _serviceLocator.GetService<ILocalization>().GetString("friend_request_user_invited", 
                                                                                        "friend_name", FriendSlot.Friend.Name,
                                                                                        "invite_date", DateUtils.DateOnlyString(FriendSlot.Friend.Relation.Created.DateTime));
			            Name.gameObject.SetActive(false);
			            AcceptButton.gameObject.SetActive(false);
			            DeleteButton.gameObject.SetActive(true);
			            Avatar.gameObject.SetActive(false);
		                break;
				}
				// Info is written after the switch, so each case only picks the text.
				Info.text = text;
			    // The sprite is set for every friend state, even while the avatar is hidden. A
			    // null AvatarId falls back to "icon_missing_production"; otherwise the path is
			    // "avatars/" plus the id.
			    if (_friendSlot.Friend.AvatarId != null)
			    {
			        Avatar.sprite = IconUtils.GetIcon("avatars/" + FriendSlot.Friend.AvatarId);
			    }
			    else
			    {
			        Avatar.sprite = IconUtils.GetIcon("icon_missing_production");
			    }
            }
		}
	}
}
