/*
 * Consumer contract that states the integer amount of energy it needs.
 */
namespace GalsaNia.Quatatia.Modules.Energy
{
	public interface IEnergyConsumer
	{
		int EnergyNeeded { get; }
	}
}
