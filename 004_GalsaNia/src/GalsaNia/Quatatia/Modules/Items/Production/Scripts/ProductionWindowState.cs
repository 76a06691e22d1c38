/*
 * Two window states, SlotOverview = 0 and ProductSelection = 1.
 */
namespace GalsaNia.Quatatia.Modules.Items.Production.Scripts
{
    public enum ProductionWindowState
    {
        SlotOverview,
        ProductSelection
    }
}
