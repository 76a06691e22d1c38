/*
 * Parameterless callback type for a finished effect.
 */
namespace GalsaNia.Quatatia.Modules.Effects.Interfaces
{
	public delegate void OnEffectDone ();
}
