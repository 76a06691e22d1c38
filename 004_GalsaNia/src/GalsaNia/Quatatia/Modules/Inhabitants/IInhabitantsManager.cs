/*
 * Triggers an inhabitant amount check and exposes two float deco values, one for the previous
 * dwarf and one for the next.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Inhabitants
{
    public interface IInhabitantsManager
    {
        void CheckInhabitantAmount();
        float DecoValueNeededForPreviousDwarf { get; }
        float GetDecoValueForNextDwarf();
    }
}
