/*
 * Pin whose label shows GetInfo from an IUpdateablePinInfoProvider in Config.Data, refreshed every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class UpdateableInfoPin : Pin
    {
        public Text TextComponent;
        private IUpdateablePinInfoProvider _myInfo;

        private void Update()
        {
            // When Data becomes null the cached provider is kept, so the last info keeps showing;
            // the pin type shows only when no provider is cached.
            if (Config.Data != null && _myInfo != Config.Data as IUpdateablePinInfoProvider)
            {
                _myInfo = Config.Data as IUpdateablePinInfoProvider;
            }

            TextComponent.text = _myInfo != null ? _myInfo.GetInfo() : Config.PinType.ToString();
        }
    }
}
