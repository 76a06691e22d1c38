namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    using Core.Messages;


    /// <summary>
    /// Sent when a friend invitation is sent.
    /// </summary>
    public class FriendInvitedMessage : MessageBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GalsaNia.Quatatia.Modules.Friends.Messages.FriendInvitedMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public FriendInvitedMessage(object sender) : base(sender)
        {
        }

        #endregion
    }
}
