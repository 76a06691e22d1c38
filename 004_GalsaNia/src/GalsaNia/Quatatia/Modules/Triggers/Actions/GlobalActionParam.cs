/*
 * Keys for the dictionary passed to IAction.Execute.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    public enum GlobalActionParam
    {
        Mail,
        Task,
        Blacklist,
        Achievement
    }
}
