/*
 * Pin placement and handling: float x and y offsets, a Vector3 position, and click and hide calls
 * that take a PinConfig.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public interface IPinProvider
    {
        void PinClicked(PinConfig config);

        float GetOffsetX();

        float GetOffsetY();

        Vector3 GetPinPosition();

        void HidePin(PinConfig config);
    }
}
