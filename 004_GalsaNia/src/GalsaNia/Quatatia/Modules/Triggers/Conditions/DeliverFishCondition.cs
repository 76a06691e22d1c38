/*
 * Adds no members to DeliverCondition.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class DeliverFishCondition : DeliverCondition
	{
	}
}
