/*
 * Finds a VOTrigger by string id and removes a given trigger.
 */
namespace GalsaNia.Quatatia.Modules.Triggers
{
    public interface ITriggerManager
    {
        VOTrigger GetTriggerById(string id);
        void RemoveTrigger(VOTrigger trigger);
    }
}
