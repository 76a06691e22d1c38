/*
 * Receives a PinConfig through CommitPinAction.
 */
using GalsaNia.Quatatia.Modules.Pins;

namespace GalsaNia.Quatatia.Park.EntityModules
{
    public interface IPinActionHandler
    {
        void CommitPinAction(PinConfig pinConfig);
    }
}
