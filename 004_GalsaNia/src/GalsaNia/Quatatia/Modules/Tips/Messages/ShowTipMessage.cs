/*
 * Message carrying the id of a tip to show, sent on behalf of a sender.
 */
using UnityEngine;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Tips.Messages
{
    public class ShowTipMessage : MessageBase
    {
        public ShowTipMessage(object sender, string tipId)
            : base(sender)
        {
            TipId = tipId;
        }

        public string TipId { get; private set; }
    }
}
