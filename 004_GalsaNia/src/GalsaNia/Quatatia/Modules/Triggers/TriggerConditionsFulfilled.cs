/*
 * Callback signature receiving the VOTrigger that raised it.
 */
namespace GalsaNia.Quatatia.Modules.Triggers
{
    public delegate void TriggerConditionsFulfilled(VOTrigger sender);
}
