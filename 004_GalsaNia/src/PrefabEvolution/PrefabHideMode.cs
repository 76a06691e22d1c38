/*
 * Two display states for prefab hiding, named Open and Closed.
 */
namespace PrefabEvolution
{
	public enum PrefabHideMode
	{
		Open, Closed
	};
}
