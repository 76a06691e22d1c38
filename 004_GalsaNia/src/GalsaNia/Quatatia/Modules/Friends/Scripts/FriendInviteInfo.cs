/*
 * Badge that shows the pending friend invite count and is driven by FriendInvitesReceivedMessage
 * on the bus.
 */
using GalsaNia.Quatatia.Modules.Friends.Messages;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    public class FriendInviteInfo : ViewModelBehavior
    {
        public Text Count;
        private int _oldCount;
        protected override void registerServices()
        {
            base.registerServices();
            _bus.Subscribe<FriendInvitesReceivedMessage>(OnInvitesReceived);
        }

        /// <summary>
        /// A count of zero hides the badge and resets _oldCount. A non-zero count updates the badge
        /// only when it differs from the last one: 3 then 3 changes nothing, while 3 then 5 shows
        /// it and writes 5.
        /// </summary>
        private void OnInvitesReceived(FriendInvitesReceivedMessage message)
        {
            if (message.Count == 0)
            {
                this.gameObject.SetActive(false);	
                _oldCount = message.Count;
            }
            else if (_oldCount != message.Count)
            {
                this.gameObject.SetActive(true);
                this.Count.text = string.Empty + message.Count;
                _oldCount = message.Count;
            }
        }
    }
}
