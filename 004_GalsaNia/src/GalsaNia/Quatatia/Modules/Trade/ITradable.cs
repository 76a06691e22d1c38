/*
 * Tradable object identified by a settable integer Id.
 */
namespace GalsaNia.Quatatia.Modules.Trade
{
	public interface ITradable
	{
		int Id { get; set; }
	}
}
