/*
 * Current and maximum int progress for a pin, plus an animate flag.
 */
namespace GalsaNia.Quatatia.Modules.Pins
{
    public interface IPinProgressProvider
    {
        int CurrentProgressAmount { get; }
        int MaxProgressAmount { get; }

        bool AnimateProgress { get; }
    }
}
