/*
 * Message asking to show a bulletin of one type for a provider, with a count that defaults to 1.
 * The properties are set only by the constructor.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.InfoBulletin.Messages
{
    public class ShowBulletinMessage : MessageBase
    {
        public ShowBulletinMessage(object sender, BulletinType bulletinType, IBulletinProvider provider, int count = 1)
            : base(sender)
        {
            Provider = provider;

            BulletinType = bulletinType;

            Count = count;
        }

        public IBulletinProvider Provider { get; private set; }

        public BulletinType BulletinType { get; private set; }

        public int Count { get; private set; }
    }
}
