using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
    /// <summary>
    /// Tells that the loading screen has finished hiding, so held-back popups and the park music
    /// may start.
    /// </summary>
    public class LoadingScreenHiddenMessage : MessageBase
    {
        public LoadingScreenHiddenMessage(object sender) : base(sender)
        {
        }
    }
}
