/*
 * Bus event publishing a friend sequence together with two counts, Total and
 * HandleAllFriendsCount, all fixed by the constructor.
 */
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Modules.Friends.Messages
{
    public class FriendsChangedMessage : MessageBase
    {
        /// <summary>
        /// Stored as given. Total is a separate argument, so nothing here ties it to the length of
        /// this sequence.
        /// </summary>
        public IEnumerable<IFriend> Friends { get; private set; }
        public int Total { get; private set; }
        public int HandleAllFriendsCount { get; private set; }

        public FriendsChangedMessage(object sender, IEnumerable<IFriend> friends,int total,int handleAllFriendsCount) : base(sender)
        {
            this.Friends = friends;
            this.Total = total;
            this.HandleAllFriendsCount = handleAllFriendsCount;
        }
    }
}
