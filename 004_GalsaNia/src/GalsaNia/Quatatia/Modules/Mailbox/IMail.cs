/*
 * A mail with an id, an EpochTime date, a MailType, a sender id and name, a subject, content and
 * an icon. It has a settable VOProductEntry attachment list alongside AddAttachment for single
 * entries.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Mailbox
{
    public interface IMail
    {
        MongoId Id { get; }
        
        EpochTime Date { get; }

        MailType Type { get; }
        
        string Sender { get; }
        
        string SenderName { get; }
        
        string Subject { get; }
        
        string Content { get; }
        
        string Icon { get; }

        List<VOProductEntry> AttachedProducts { get; set; }

        void AddAttachment(VOProductEntry attachment);
    }
}
