/*
 * Slot kinds Normal, Upgrade and Premium, with values 0 to 2.
 */
namespace GalsaNia.Quatatia.Modules.Items.Production
{
    public enum ProductionSlotType
    {
        Normal,
        Upgrade,
        Premium
    }
}
