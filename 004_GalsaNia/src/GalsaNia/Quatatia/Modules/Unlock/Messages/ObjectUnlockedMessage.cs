/*
 * Message that carries the data provider of an unlocked park object, along with its sender, to bus
 * subscribers.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Unlock.Messages
{

    /**
     * Sent, when an object is unlocked by the UnlockObjectCommand
     * */ 
    public class ObjectUnlockedMessage : MessageBase
    {
        public ObjectUnlockedMessage (ParkObjectDataProvider dataProvider, object sender) : base (sender)
        {
            DataProvider = dataProvider;
        }

        public ParkObjectDataProvider DataProvider { get; private set; }

    }
}
