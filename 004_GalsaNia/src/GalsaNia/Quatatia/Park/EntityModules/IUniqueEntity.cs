/*
 * Unique entity hooks SetInstance and AllUniquesUpdated, both parameterless.
 */
namespace GalsaNia.Quatatia.Park.EntityModules
{
    public interface IUniqueEntity
    {
        void SetInstance();
        void AllUniquesUpdated();
    }
}
