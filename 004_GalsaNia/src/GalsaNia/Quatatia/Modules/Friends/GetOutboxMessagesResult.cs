/*
 * One page of sent messages, with offset and total count like the inbox result but without the
 * inbox flag.
 */
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class GetOutboxMessagesResult
	{
		public int Offset;
		public int Total;
		public List<VOMessage> Data;
	}
}
