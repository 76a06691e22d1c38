/*
 * Level object kinds, with None as the default value 0.
 */
namespace GalsaNia.TerrainCreation.LevelEditor
{
    public enum LevelObjectType
    {
        None, 
        MaterialSupplier,
        Container
    }
}
