/*
 * One page of friends, with its offset, total count and friend job count.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends
{
    public class GetFriendsResult
    {
        public int offset;
        public int total;
        public int friend_jobs;
        public List<VOFriend> data;
    }
}
