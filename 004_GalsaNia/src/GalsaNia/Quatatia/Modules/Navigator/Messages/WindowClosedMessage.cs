using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Navigator.Messages
{
    /// <summary>This send if a window has been closed.</summary>
    public class WindowClosedMessage : MessageBase
    {
        /// <summary>
        /// WindowType identifies which window was closed.
        /// </summary>
        public WindowClosedMessage(object sender, Type windowType) : base(sender)
        {
            WindowType = windowType;
        }
        
        public Type WindowType { get; private set; }
    }
}
