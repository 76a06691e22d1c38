/*
 * Reply shape of a getIgnores call: one page of ignored users with offset and total.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
    public class GetIgnoredUsersResult
    {

        public int offset;
        public int total;
        public List<VOFriend> data;
    }
}
