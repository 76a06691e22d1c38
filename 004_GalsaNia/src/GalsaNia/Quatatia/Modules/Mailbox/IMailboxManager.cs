/*
 * Mail collection with add, remove and enumerate calls, attachment collection and a UserHasMails
 * flag.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mailbox.Scripts;

namespace GalsaNia.Quatatia.Modules.Mailbox
{
    public interface IMailboxManager
    {
        bool UserHasMails { get; }
        
        void AddMail(IMail mail);

        void RemoveMail(IMail mail);

        IEnumerable<IMail> GetMails();

        void CollectAttachedProducts(IMail mail);

        /// <summary>
        /// Fully qualified because inside this namespace the bare name Mailbox binds to the
        /// enclosing Mailbox namespace, not the Scripts type.
        /// </summary>
        GalsaNia.Quatatia.Modules.Mailbox.Scripts.Mailbox MailBox { get; set; }

    }
}
