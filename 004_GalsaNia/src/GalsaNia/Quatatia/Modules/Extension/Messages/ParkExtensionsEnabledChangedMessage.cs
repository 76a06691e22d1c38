/*
 * Bus message carrying the new value of the extension manager's Enabled flag, sent from that
 * property's setter.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Extension.Messages
{
  public class ParkExtensionsEnabledChangedMessage : MessageBase
  {
    public bool Enabled { get; private set; }

    public ParkExtensionsEnabledChangedMessage(object sender, bool enabled) : base(sender)
    {
      Enabled = enabled;
    }
  }
}
