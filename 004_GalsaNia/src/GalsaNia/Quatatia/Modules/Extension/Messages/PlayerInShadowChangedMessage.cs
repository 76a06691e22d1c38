/*
 * Bus message with a read-only InShadow flag; the extension manager publishes it with false after
 * each area unlock.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Extension.Messages
{
  public class PlayerInShadowChangedMessage : MessageBase
  {
    public PlayerInShadowChangedMessage(object sender, bool inShadow) : base(sender)
    {
      InShadow = inShadow;
    }

    public bool InShadow { get; private set; }
  }
}
