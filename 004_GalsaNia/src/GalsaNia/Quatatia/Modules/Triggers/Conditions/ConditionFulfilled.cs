/*
 * Callback signature receiving the ICondition that raised it.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public delegate void ConditionFulfilled(ICondition sender);
}
