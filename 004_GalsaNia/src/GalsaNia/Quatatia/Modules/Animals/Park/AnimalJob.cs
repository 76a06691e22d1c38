/*
 * Animal jobs, with None as the default value 0.
 */
namespace GalsaNia.Quatatia.Modules.Animals.Park
{
    public enum AnimalJob
    {
        None,
        Collect,
        Tame,
        Loot
    }
}
