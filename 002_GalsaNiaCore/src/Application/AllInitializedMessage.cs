using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
    /// <summary>
    /// Published by the initializer once every registered service reports initialized.
    /// </summary>
    public class AllInitializedMessage : MessageBase
    {
        public AllInitializedMessage(object sender) : base(sender)
        {
        }
    }
}
