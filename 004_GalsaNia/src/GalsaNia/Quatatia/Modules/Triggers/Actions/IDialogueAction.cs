/*
 * Exposes a read-only dialogue_id string.
 */
namespace GalsaNia.Quatatia.Modules.Triggers.Actions
{
    public interface IDialogueAction
    {
        string dialogue_id { get; }
    }
}
