/*
 * Carries no data; only its type and sender mark the request.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
    public class ShowIntroMessage : MessageBase
    {
        public ShowIntroMessage(object sender) : base(sender) { }
    }
}
