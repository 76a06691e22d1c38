/*
 * A backend result that wraps a list of friend suggestions, null by default.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends
{
	public class GetFriendSuggestionsResult
	{
		public List<VOFriendSuggestion> data = null;
	}

}
