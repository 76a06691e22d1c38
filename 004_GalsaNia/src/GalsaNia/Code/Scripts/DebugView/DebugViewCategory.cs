/*
 * Debug view categories: Index sits at -1, while QuickPlay through MISC take the values 0 to 3.
 */
namespace GalsaNia.Code.Scripts.DebugView
{
    public enum DebugViewCategory
    {
        Index = -1,
        QuickPlay = 0,
        Test = 1,
        Listing = 2,
        MISC = 3
    }
}
