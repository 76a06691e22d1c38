/*
 * Unity panel that shows either one friend's profile details or that friend's message thread.
 * Setting Friend switches back to the info view only when the friend identity changes, refreshes
 * the info widgets, and forwards the friend to the FriendMessages child, which loads the thread.
 * Refresh does nothing while the info view is hidden. For a null friend it hides the detail
 * widgets and shows a "no friend selected" title. Otherwise it fills the texts, avatar, XP bar and
 * help status through the localization service obtained in registerServices.
 */
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using UnityEngine.UI;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    public class FriendDetails : ViewModelBehavior
    {
        public Text Title;
        public Text EvoLevel;
        public Image Avatar;
        public ProgressBar XpBar;
        public Text CurrentFriendLevel;
        public Text NextFriendLevel;
        public Text ExtensionCount;
        public Text ChildCount;
        public Text TeenCount;
        public Text AdultCount;
        public Text OldCount;
        public Text HelperText;
        public GameObject BothHelped;
        public GameObject UserHelped;
        public GameObject FriendHelped;
        public GameObject NooneHelped;
        public FriendMessages Messages;

        public GameObject Infos;

        public Button MessagesButton;
        public Button VisitFriendButton;
        public GameObject FriendLevelComponent;
        /// <summary>
        /// Every title and label string in Refresh is fetched through this service.
        /// </summary>
        private ILocalization _loca;

        private IFriend _friend;

        public  IFriend Friend
        {
            get { return _friend; }
            set
            {
                // A reset happens whenever the old or new value is null. Between two friends it
                // happens only if the Id differs, so assigning an updated object for the same
                // friend keeps the messages view open.
                var needReset = true;
                if (_friend != null && value != null)
                {
                    needReset = _friend.Id != value.Id;
                }
                _friend = value;
                if (needReset)
                {
                    ShowInfos();
                }
                // This runs on every assignment, but Refresh returns early while Infos is
                // inactive. The widgets therefore keep stale values until the next assignment made
                // while the info view is showing.
                Refresh();
                // The friend is forwarded even when null, and FriendMessages only fetches for a
                // non-null friend.
                Messages.Friend = value;
            }
        }

        protected override void registerServices()
        {
            base.registerServices();
            _loca = _serviceLocator.GetService<ILocalization>();
        }

        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Infos and Messages are kept mutually exclusive. This method does not call Refresh, so
        /// the info widgets show whatever the last Refresh wrote.
        /// </summary>
        public void ShowInfos()
        {
            Infos.SetActive(true);
            Messages.gameObject.SetActive(false);
        }

        /// <summary>
        /// Switching to messages leaves the info widgets untouched, so they stop updating until the
        /// info view is shown again.
        /// </summary>
        public void ShowMessages()
        {
            Infos.SetActive(false);
            Messages.gameObject.SetActive(true);

        }

        private void Refresh()
        {

            // activeSelf checks only the Infos object's own flag, not its parents.
            if (!Infos.gameObject.activeSelf)
            {
                return;
            }

            // Every detail widget is visible only with a friend. Some are toggled through their
            // parent object so a label and its frame hide together.
            FriendLevelComponent.gameObject.SetActive(Friend != null);

            EvoLevel.gameObject.SetActive(Friend != null);
            Avatar.transform.parent.gameObject.SetActive(Friend != null);
            XpBar.gameObject.SetActive(Friend != null);
            CurrentFriendLevel.gameObject.SetActive(Friend != null);
            NextFriendLevel.gameObject.SetActive(Friend != null);
            ExtensionCount.transform.parent.gameObject.SetActive(Friend != null);
            ChildCount.transform.parent.gameObject.SetActive(Friend != null);
            TeenCount.transform.parent.gameObject.SetActive(Friend != null);
            AdultCount.transform.parent.gameObject.SetActive(Friend != null);
            OldCount.transform.parent.gameObject.SetActive(Friend != null);
            MessagesButton.gameObject.SetActive(Friend != null);
            // With no friend, only the title is written; the hidden widgets keep their previous
            // texts.
            if (Friend == null)
            {
                Title.text = _loca.GetString("friends_no_friends_selected");
                return;
            }


            // Localization arguments are a flat key/value array, here the key "username" followed
            // by the friend's name.
            Title.text = _loca.GetString("friends_info_head",new string[]{"username",Friend.Name});

            // Avatar sprites are looked up by the path "avatars/" plus AvatarId, and a null id
            // falls back to the missing-production icon.
            if (Friend.AvatarId != null)
            {
                Avatar.sprite = IconUtils.GetIcon("avatars/" + Friend.AvatarId);
            }
            else
            {
                Avatar.sprite = IconUtils.GetIcon("icon_missing_production");
            }

            EvoLevel.text = _loca.GetString("friends_info_evolevel",new string[]{"level",Friend.Evolevel+""});      
            var level =  Friend.FriendLevel;
            ExtensionCount.text = _loca.GetString("friends_info_extensions",new string[]{"extensions",Friend.FriendExtensions+""});
            ChildCount.text = Friend.ChildCount + "";
            TeenCount.text = Friend.TeenCount+"";
            AdultCount.text = Friend.AdultCount+"";
            OldCount.text = Friend.OldCount+"";
            CurrentFriendLevel.text = level + "";
            // The next level is always shown as current plus one, for example 4 and 5.
            NextFriendLevel.text = (level + 1) + "";
            // The bar spans from the XP of the current level to the XP of the next. Example:
            // thresholds of 300 and 450 with CurrentXp 360 fill 60 of 150.
            XpBar.MinAmount = Friend.GetXpForLevel(level);
            XpBar.MaxAmount = Friend.GetXpForLevel(level + 1);
            XpBar.CurrentAmount = Friend.CurrentXp;

            // The level and help section is shown only for accepted friends. This overrides the
            // earlier non-null check.
            FriendLevelComponent.gameObject.SetActive(Friend.State == FriendState.Accepted);
            // activeInHierarchy also requires every parent to be active, so the help section is
            // skipped whenever the panel itself is inactive, even for accepted friends.
            if (FriendLevelComponent.activeInHierarchy)
            {
           
                // The visit button is shown only while the user has not yet helped this friend.
                VisitFriendButton.gameObject.SetActive(!Friend.Relation.HelpedFriend(Friend.Id));
                // All four indicators are cleared first, so after the chain below exactly one of
                // them is active.
                this.BothHelped.SetActive(false);
                this.UserHelped.SetActive(false);
                this.FriendHelped.SetActive(false);
                this.NooneHelped.SetActive(false);
                // The combined case is checked first, so each single-side branch is reached only
                // when the other side is false. Example: FriendHelped true with HelpedFriend false
                // picks friends_friend_helped and the FriendHelped indicator.
                if (Friend.Relation.FriendHelped(Friend.Id) && Friend.Relation.HelpedFriend(Friend.Id))
                {
                    HelperText.text = _loca.GetString("friends_info_all_helped",new string[]{"friend_name",Friend.Name});
                    this.BothHelped.SetActive(true);
                }
                else if (Friend.Relation.FriendHelped(Friend.Id))
                {
                    HelperText.text = _loca.GetString("friends_friend_helped",new string[]{"friend_name",Friend.Name});
                    this.FriendHelped.SetActive(true);
                }
                else if (Friend.Relation.HelpedFriend(Friend.Id))
                {
                    HelperText.text = _loca.GetString("friends_user_helped",new string[]{"friend_name",Friend.Name});
                    this.UserHelped.SetActive(true);
                }
                else
                {
                    HelperText.text =  _loca.GetString("friends_no_one_helped",new string[]{"friend_name",Friend.Name});
                    this.NooneHelped.SetActive(true);
                }
            }

           


        }

    }

 

}
