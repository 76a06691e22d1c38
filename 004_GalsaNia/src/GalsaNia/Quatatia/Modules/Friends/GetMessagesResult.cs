/*
 * One page of inbox messages with its offset and total, plus a flag for whether the inbox is
 * enabled.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class GetMessagesResult
    {
        public bool InboxEnabled;
        public int Offset;
        public int Total;
        public List<VOMessage> Data;
	}
}
