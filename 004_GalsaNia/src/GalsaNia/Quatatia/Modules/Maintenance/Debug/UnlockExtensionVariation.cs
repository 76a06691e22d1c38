/*
 * Unlocks a park extension: the request carries the extension id. ExecuteCommand adds that id to
 * the main instance's unlocked extensions and then announces it with a ParkExtendedMessage.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Modules.Maintenance.Debug
{
    public class UnlockExtensionVariation : AbstractDebugCommandVariation
    {
        private string _extensionId;

        public UnlockExtensionVariation( string extensionId )
        {
            _extensionId = extensionId;
            _data.Add("extension_id", extensionId);
        }

        public override string SubCommand
        {
            get { return "unlockExtension"; }
        }

        public override void ExecuteCommand()
        {
            var im = ServiceLocator.Instance.GetService<IInstanceManager>();
            // The id is recorded before publishing, so subscribers handling the message find it
            // already in the set; the message gets the id converted to MongoId.
            im.Main.ParkManager.ParkData.UnlockedExtensions.Add(_extensionId);
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ParkExtendedMessage(this, im.Main.ParkManager.ParkData, (MongoId) _extensionId));
        }
    }
}
