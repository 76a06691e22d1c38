using UnityEngine;

namespace GalsaNia.Quatatia.Dude.Behaviours
{
	/// <summary>
	/// The priorities are derived from int in the following order: Overwrite = 0, Base = 1, ...
	/// </summary>
	public enum DudeBehaviourPriority
	{
		/// <summary>
		/// A lower number means a higher priority: Overwrite (0) comes before Base (1).
		/// </summary>
		Base = 1,
		Overwrite = 0
	}
}
