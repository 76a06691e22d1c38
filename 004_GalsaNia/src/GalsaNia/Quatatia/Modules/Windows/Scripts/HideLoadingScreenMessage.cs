using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
    /// <summary>
    /// Asks for the loading screen that a ShowLoadingScreenMessage opened to close again.
    /// </summary>
    public class HideLoadingScreenMessage : MessageBase
    {
        public HideLoadingScreenMessage(object sender) : base(sender)
        {
        }
    }
}
