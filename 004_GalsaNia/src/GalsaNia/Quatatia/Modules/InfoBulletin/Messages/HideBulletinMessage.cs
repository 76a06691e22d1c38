/*
 * Message asking to hide bulletins of one type for a provider. It carries an optional ClearAll
 * flag, false by default, for receivers to act on; all properties are set only by the constructor.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.InfoBulletin.Messages
{
    public class HideBulletinMessage : MessageBase
    {
        public HideBulletinMessage(object sender, BulletinType bulletinType, IBulletinProvider provider, bool clearAll = false)
            : base(sender)
        {
            Provider = provider;

            BulletinType = bulletinType;

            ClearAll = clearAll;
        }

        public IBulletinProvider Provider { get; private set; }

        public BulletinType BulletinType { get; private set; }

        public bool ClearAll { get; private set; }
    }
}
