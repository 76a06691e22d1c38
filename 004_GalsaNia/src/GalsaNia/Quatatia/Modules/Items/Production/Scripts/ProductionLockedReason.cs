/*
 * None is 0, so a fresh value reads as None.
 */
namespace GalsaNia.Quatatia.Modules.Items.Production.Scripts
{
    public enum ProductionLockedReason
    {
        None,
        UpgradeRequired,
        MinLevel,
        MissingProducts
    }
}
