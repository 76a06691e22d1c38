using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    /// <summary>
    /// The friend suggestions popup; only the title is set from the data.
    /// </summary>
    public class FriendSuggestionsNotification : AbstractNotification<FriendSuggestionsNotificationData>
    {
        public Text Title;

        protected override void ProcessData(FriendSuggestionsNotificationData data)
        {
            Title.text = data.Title;
        }
    }
}
