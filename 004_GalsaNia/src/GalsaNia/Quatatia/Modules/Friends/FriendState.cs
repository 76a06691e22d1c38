namespace GalsaNia.Quatatia.Modules.Friends
{
    /// <summary>
    /// Lifecycle of a friendship; Invite is pinned to 0 and the later states follow in order.
    /// </summary>
    public enum FriendState
    {
        Invite = 0,
        UserInvited,
        FriendInvited,
        Accepted,
        Deleted,
        /// <summary>
        /// A relation entry whose user has an open invite to answer. It shares its value with
        /// UserInvited, so the friend's entry of an outgoing invite and the computed state of that
        /// invite compare equal.
        /// </summary>
        Requested = UserInvited,
    }
}
