/*
 * Parameterless callback signature.
 */
namespace GalsaNia.Quatatia.Park.Simulation
{
	public delegate void OnDataReceived();
}
