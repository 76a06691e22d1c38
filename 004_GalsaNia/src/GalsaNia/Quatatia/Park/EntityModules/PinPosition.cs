/*
 * Pin positions; Default is 0 and Transform is 1.
 */
namespace GalsaNia.Quatatia.Park.EntityModules
{
    public enum PinPosition
    {
        Default,
        Transform
    }
}
