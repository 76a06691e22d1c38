/*
 * Signed button priorities from Highest = -5 to Lowest = 5, with Normal at -1 and no values from
 * -2 to 2.
 */
namespace GalsaNia.Quatatia.Input.ContextMenu
{
    public enum ContextMenuButtonPriority
    {
        Highest = -5,
        VeryHigh = -4,
        High = -3,
        Normal = -1,
        Low = 3,
        VeryLow = 4,
        Lowest = 5
    }
}
