/*
 * Pairs a pin type string with its base sprite; a plain holder with no logic.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public class PinData
    {
        public string PinType { get; set; }
        public Sprite BaseSprite { get; set; }
        public PinData(string _pinType, Sprite _baseSprite)
        {
            PinType = _pinType;
            BaseSprite = _baseSprite;
        }
    }
}
