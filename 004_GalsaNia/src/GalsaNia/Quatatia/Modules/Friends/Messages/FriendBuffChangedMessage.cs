namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    using Core.Messages;

    /// <summary>
    /// Is broadcasted when a "friend buff" is toggled.
    /// </summary>
    public class FriendBuffChangedMessage : MessageBase
    {
        #region Public Constructors

        public FriendBuffChangedMessage(object sender, bool active) : base(sender)
        {
            Active = active;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// True when the buff was switched on, false when it was switched off.
        /// </summary>
        public bool Active { get; private set; }
        #endregion
    }
}
