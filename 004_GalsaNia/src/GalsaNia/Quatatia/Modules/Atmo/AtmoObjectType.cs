/*
 * The four kinds of atmo objects, starting at Object = 0.
 */
namespace GalsaNia.Quatatia.Modules.Atmo
{
	public enum AtmoObjectType
	{
		Object,
		Sign,
		WorldTrigger,
		Waypoint
	}
}
