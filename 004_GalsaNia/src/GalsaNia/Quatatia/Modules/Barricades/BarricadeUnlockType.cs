/*
 * Barricade unlock kinds, holding only Repair, which is value 0.
 */
namespace GalsaNia.Quatatia.Modules.Barricades
{
	public enum BarricadeUnlockType
	{
		Repair
	}
}
