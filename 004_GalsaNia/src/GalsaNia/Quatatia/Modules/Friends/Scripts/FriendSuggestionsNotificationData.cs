using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    /// <summary>
    /// Data of the friend suggestions popup: a title and the suggested players to list.
    /// </summary>
    public class FriendSuggestionsNotificationData : INotificationData
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public List<VOFriendSuggestion> FriendSuggestions { get; set; }

        public PopupPriority Priority { get; set; }

        public WindowMode WindowMode
        {
            get { return WindowMode.ShowOverlay; }
        }

        public PopupFlag PopupFlags { get; set; }
    }
}
