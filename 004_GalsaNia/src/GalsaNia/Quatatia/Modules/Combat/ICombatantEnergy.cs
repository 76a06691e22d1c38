/*
 * Energy contract whose maximum is a float, unlike the int MaxEnergy on ICombatant.
 */
namespace GalsaNia.Quatatia.Modules.Combat
{
	public interface ICombatantEnergy
	{
		float MaxEnergy { get; }
	}
}
