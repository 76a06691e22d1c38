/*
 * Callback signature receiving the ICondition whose progress changed.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public delegate void ConditionProgressChange(ICondition condition);
}
