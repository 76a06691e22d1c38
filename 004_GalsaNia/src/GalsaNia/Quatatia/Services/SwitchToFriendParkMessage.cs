/*
 * Bus message carrying a sender, a user id and a callback, all set once in the constructor and
 * only read afterwards; it holds data and does nothing with it.
 */
using GalsaNia.Core.Messages;
using System;

namespace GalsaNia.Quatatia.Services
{
    public class SwitchToFriendParkMessage : IMessage
    {
        private readonly object _sender;
        private readonly string _userId;
        private readonly Action _callback;

        public SwitchToFriendParkMessage(object sender, string userId, Action callback)
        {
            _sender = sender;
            _userId = userId;
            _callback = callback;
        }

        public object Sender
        {
            get { return _sender; }
        }

        public string UserId
        {
            get { return _userId; }
        }

        public System.Action Callback
        {
            get { return _callback; }
        }
    }
}
