using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
    /// <summary>
    /// Asks for the loading screen with a text; InstanceType defaults to Main, meaning the player's
    /// own park.
    /// </summary>
    internal class ShowLoadingScreenMessage : IMessage
    {
        private readonly string _message;

        private readonly object _sender;

        public ShowLoadingScreenMessage(string message, object sender, InstanceType instanceType = InstanceType.Main)
        {
            _message = message;
            _sender = sender;
            InstanceType = instanceType;
        }

        /// <summary>
        /// Settable after construction, unlike the other fields, so a caller can name the park
        /// being loaded.
        /// </summary>
        public string UserName { get; set; }

        public InstanceType InstanceType { get; private set; }

        public string Message
        {
            get { return _message; }
        }

        public object Sender
        {
            get { return _sender; }
        }
    }
}
