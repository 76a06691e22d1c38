/*
 * Two pin layers with implicit values: standard is 0 and alwaysVisible is 1.
 */
namespace GalsaNia.Quatatia.Modules.Pins
{
    public enum PinLayerType
    {
        standard,
        alwaysVisible
    }
}
