/*
 * Chat panel for one friend. It asks the friends manager's message service for the thread and
 * renders whatever FriendMessagesReceivedMessage delivers as rich text. A fetch starts when a
 * non-null Friend is set, when Init runs with a friend already set, and on each SendInput. Results
 * come back only through the bus subscription, not as return values.
 */
using System;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Friends.Backend;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
    public class FriendMessages : ViewModelBehavior
    {
        public Text Messages;
        public InputField Input;

        private IFriend _friend;

        /// <summary>
        /// This stays null until registerServices runs, which RefreshMessages checks before every
        /// fetch.
        /// </summary>
        private IFriendsManager _friends;

        public IFriend Friend
        {
            get { return _friend; }
            set
            {
                _friend = value;
                if (value != null)
                {
                    RefreshMessages();
                }
            }
        }

        public FriendMessages()
        {
        }

        protected override void registerServices()
        {
            base.registerServices();
            _friends = _serviceLocator.GetService<IFriendsManager>();
        }

        protected override void Init()
        {
            base.Init();
            // The subscription is registered through AddSubscribtionForCleanup, so its lifetime
            // follows this view's cleanup. The fetch that follows covers a Friend assigned before
            // the services existed.
            this.AddSubscribtionForCleanup(_bus.Subscribe<FriendMessagesReceivedMessage>(OnMesssagesReceived));
            if (Friend != null)
            {
                RefreshMessages();
            }
        }

        public void SendInput()
        {
            // Only exactly empty text is skipped, so input made of whitespace alone is still sent.
            if (Input.text != string.Empty)
            {

                _friends.Messages.SendMessage(Friend,Input.text);
                Input.text = string.Empty;
            }
            // The thread is fetched again even when nothing was sent.
            RefreshMessages();
        }


        void RefreshMessages()
        {
            // A Friend set before registerServices fetches nothing here, and Init repeats the
            // fetch later.
            if (_friends != null)
            {
                _friends.Messages.GetMessages(Friend);
            }
        }

        void OnMesssagesReceived(FriendMessagesReceivedMessage message)
        {
            var sb = new System.Text.StringBuilder();
            // Every message in the event is rendered and the previous text is replaced. A message
            // from Friend.Id is grey and labelled with the friend's name; any other sender is
            // black and labelled "Ich".
            foreach (var iMessage in message.Messages)
            {
                if (iMessage.Sender == Friend.Id)
                {
                    sb.Append("<color=grey>");
                    sb.Append("<b>");
                    sb.Append(Friend.Name);
                }
                else
                {
                    sb.Append("<color=black>");
                    sb.Append("<b>");
                    sb.Append("Ich");
                }
                // Each line is a bold "label: " followed by the message text, wrapped in one
                // colour and ended with a newline. This closes the bold and colour opened in the
                // branches above.
                sb.Append(": </b>");
                sb.Append(iMessage.Message);
                sb.Append("</color>\n");
            }
            Messages.text = sb.ToString();
        }
    }
}
