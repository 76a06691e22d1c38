/*
 * Messages that PinProvider publishes and PinUIRenderManager handles: show or hide one config, or
 * hide every pin of a provider. PinMessage carries the config.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Effects;

namespace GalsaNia.Quatatia.Modules.Pins
{
    public abstract class PinMessage : MessageBase
    {
        public PinConfig Config;

        protected PinMessage(object sender, PinConfig config) : base(sender)
        {
            Config = config;
        }
    }

    public class ShowPinMessage : PinMessage
    {
        public ShowPinMessage(object sender, PinConfig config) : base(sender, config) { }
    }

    public class HidePinMessage : PinMessage
    {
        /// <summary>
        /// No constructor assigns this field, so it stays null.
        /// </summary>
        public readonly EffectConfig EffectConfig;
        public HidePinMessage(object sender, PinConfig config) : base(sender, config) { }
    }

    public class HideAllPinsMessage : MessageBase
    {
        public readonly IPinProvider Provider;

        public HideAllPinsMessage(object sender, IPinProvider provider) : base(sender)
        {
            Provider = provider;
        }
    }
}
