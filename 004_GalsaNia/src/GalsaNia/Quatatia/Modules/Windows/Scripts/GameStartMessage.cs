using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
    /// <summary>
    /// Announces that the game has started; First marks the player's very first start.
    /// </summary>
    public class GameStartMessage : MessageBase
    {
        public GameStartMessage(object sender, bool first) : base(sender)
        {
            First = first;
        }

        public bool First { get; private set; }
    }
}
