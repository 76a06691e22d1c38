/*
 * Exposes followers as an enumerable and lets callers add one.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Follower
{
	public interface IFollowerManager
	{
		IEnumerable<VOFollower> Followers { get; }

		void AddFollower(VOFollower follower);
	}
}
