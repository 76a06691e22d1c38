/*
 * Bus message carrying a sender, a callback and a float delay for the friends window. The values
 * are set in the constructor and exposed read-only; the type itself acts on none of them.
 */
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Services
{
    public class SwitchToOwnParkMessage : IMessage
    {
        private readonly object _sender;
        private System.Action _callback;
        private float _friendsWindowDelay;

        public SwitchToOwnParkMessage(object sender, System.Action callback, float friendsWindowDelay)
        {
            _sender = sender;
            _callback = callback;
            _friendsWindowDelay = friendsWindowDelay;
        }

        public float FriendsWindowDelay
        {
            get { return _friendsWindowDelay; }
        }

        public object Sender
        {
            get { return _sender; }
        }

        public System.Action Callback
        {
            get { return _callback; }
        }
    }
}
