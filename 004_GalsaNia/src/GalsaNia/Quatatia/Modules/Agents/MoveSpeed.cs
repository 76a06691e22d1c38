/*
 * The two agent movement speeds: Walk is 0 and Run is 1.
 */
namespace GalsaNia.Quatatia.Modules.Agents
{
	public enum MoveSpeed
	{
		Walk,
		Run
	}
}
