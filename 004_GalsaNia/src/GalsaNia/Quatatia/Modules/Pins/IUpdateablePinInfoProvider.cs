/*
 * Contract for any object that produces a string on demand through GetInfo.
 */
namespace GalsaNia.Quatatia.Modules.Pins
{
	public interface IUpdateablePinInfoProvider
	{
		string GetInfo ();
	}
}
