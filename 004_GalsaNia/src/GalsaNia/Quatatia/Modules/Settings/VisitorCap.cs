/*
 * Values start at 1, so default(VisitorCap), which is 0, matches no named member.
 */
namespace GalsaNia.Quatatia.Modules.Settings
{
    public enum VisitorCap
    {
        None = 1,
        Medium = 2,
        High = 3
    }
}
