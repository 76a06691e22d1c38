/*
 * Two pin subtypes; Standard is 0, so an unset value reads as Standard.
 */
namespace GalsaNia.Quatatia.Modules.Pins
{
    public enum PinSubType
    {
        Standard,
        Info
    }
}
