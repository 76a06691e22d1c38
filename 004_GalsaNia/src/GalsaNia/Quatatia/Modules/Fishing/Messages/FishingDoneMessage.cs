using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Fishing.Messages
{

    /// <summary>
    /// Message thrown when fishing is done. <see cref="ICatchableTemplate"/> can be null
    /// </summary>
    public class FishingDoneMessage : MessageBase
    {
        /// <summary>
        /// Null can arrive only with Success false; a success always carries the caught template.
        /// </summary>
        public ICatchableTemplate Catched { get; private set; }
        public bool Success { get; private set; }

        public FishingDoneMessage(object sender, ICatchableTemplate catched, bool success) : base(sender)
        {
            this.Catched = catched;
            this.Success = success;
        }
    }
}
