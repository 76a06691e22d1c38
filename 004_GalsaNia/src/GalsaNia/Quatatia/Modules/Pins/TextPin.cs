/*
 * Pin whose label shows Config.Data as text every frame, falling back to the pin type when Data is
 * null.
 */
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class TextPin : Pin
    {
        public Text textComponent;

        private void Update()
        {
            textComponent.text = Config.Data != null ? Config.Data.ToString() : Config.PinType.ToString();
        }
    }
}
