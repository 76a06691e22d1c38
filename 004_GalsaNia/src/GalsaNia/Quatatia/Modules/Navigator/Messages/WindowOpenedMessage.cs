using System;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Navigator.Messages
{
    /// <summary>This send then a new window has been opened.</summary>
    public class WindowOpenedMessage : MessageBase
    {
        /// <summary>
        /// WindowType identifies which window was opened.
        /// </summary>
        public WindowOpenedMessage(object sender, Type windowType) : base(sender)
        {
            WindowType = windowType;
        }
        
        public Type WindowType { get; private set; }
    }
}
