using GalsaNia.Quatatia.Modules.Notifications;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    /// <summary>
    /// Lists the suggested players, one row from SuggestionPrefab each. A row shows the player's
    /// name, and its button sends that player a friend invite and closes the popup.
    /// </summary>
    public class FriendSuggestionsNotification : AbstractNotification<FriendSuggestionsNotificationData>
    {
        public Text Title;
        public Transform SuggestionContainer;
        public GameObject SuggestionPrefab;

        protected override void ProcessData(FriendSuggestionsNotificationData data)
        {
            Title.text = data.Title;

            // Rows of an earlier use of this popup are removed before the new list is built.
            foreach (Transform child in SuggestionContainer)
            {
                Destroy(child.gameObject);
            }

            foreach (VOFriendSuggestion suggestion in data.FriendSuggestions)
            {
                AddSuggestion(suggestion);
            }
        }

        private void AddSuggestion(VOFriendSuggestion suggestion)
        {
            GameObject row = Instantiate(SuggestionPrefab);
            row.transform.SetParent(SuggestionContainer, false);

            Text name = row.GetComponentInChildren<Text>();
            if (name != null)
            {
                name.text = suggestion.Name;
            }

            Button invite = row.GetComponentInChildren<Button>();
            if (invite != null)
            {
                string userName = suggestion.Name;
                invite.onClick.AddListener(() => OnInviteClicked(userName));
            }
        }

        private void OnInviteClicked(string userName)
        {
            _serviceLocator.GetService<IFriendsManager>().Invites.CreateInvite(userName);
            Close();
        }
    }
}
