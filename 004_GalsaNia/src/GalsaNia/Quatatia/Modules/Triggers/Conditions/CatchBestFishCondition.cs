/*
 * Uses CatchFishCondition's statistic key and task text unchanged.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class CatchBestFishCondition : CatchFishCondition
	{
	}
}
