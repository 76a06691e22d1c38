/*
 * Supplies a preset finish pin config with depth 2 that is not removed on click. Each read of
 * PIN_FINISH builds a new instance, so a caller's changes never reach other callers.
 */
namespace GalsaNia.Quatatia.Modules.Pins {
    public class PinTemplate {
        public static GalsaNia.Quatatia.Modules.Pins.PinConfig PIN_FINISH {
            get { 
                return new GalsaNia.Quatatia.Modules.Pins.PinConfig("fertig", 
                                                                GalsaNia.Quatatia.Modules.Pins.PinBaseType.Info, 
                                                                float.PositiveInfinity) {
                    Depth        =  2,
                    RemoveOnClick = false
                };
            }
        }
    } 
}
