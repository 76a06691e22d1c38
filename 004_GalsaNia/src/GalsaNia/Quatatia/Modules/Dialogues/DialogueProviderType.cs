/*
 * Dialogue provider kinds, with Villager as the sole value.
 */
namespace GalsaNia.Quatatia.Modules.Dialogues
{
    public enum DialogueProviderType
    {
        Villager
    }
}
