/*
 * Energy contract: current energy as a float against an integer maximum.
 */
namespace GalsaNia.Quatatia.Modules.Energy
{
	public interface IEnergy
	{
		float CurrentEnergy { get; }
		int MaxEnergy { get; }
	}
}
