/*
 * Visual kinds for atmo objects: trees, bushes, flowers and tree groups.
 */
namespace GalsaNia.Quatatia.Modules.Atmo
{
    public enum AtmoObjectVisualType
    {
        Tree,
        Bush,
        Flower,
        TreeGroup
    }
}
