/*
 * Declares one read-only bool, Ensured, that a service exposes.
 */
namespace GalsaNia.Quatatia.Helper
{
	public interface IEnsuredService
	{
		bool Ensured { get; }
	}
}
