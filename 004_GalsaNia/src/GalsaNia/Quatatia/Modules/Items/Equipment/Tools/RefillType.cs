/*
 * Two refill targets, OnNode = 0 and OnGameObject = 1.
 */
namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
    public enum RefillType
    {
        OnNode,
        OnGameObject
    }
}
