/*
 * Bus message carrying only its sender, which Localization publishes once its translation table is
 * loaded.
 */
using GalsaNia.Core.Messages;


namespace GalsaNia.Quatatia.Services
{
    public class LocaLoadedMessage : MessageBase
    {
        public LocaLoadedMessage(object sender)
            : base(sender)
        {
        }
    }
}
