/*
 * Command that removes a park entity from its owner's entity manager, publishes a removal message
 * for it, and sends only the instance id.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Park.Commands
{
    public class RemoveEntityCommand : AbstractCommand
    {
        private string _name;
        private ParkObjectDataProvider _dataProvider;

        public override string CommandName
        {
            get { return _name; }
        }

        public RemoveEntityCommand(string name, ParkObjectDataProvider dataProvider)
        {
            _name = name;
            _dataProvider = dataProvider;
    }

        protected override void ExecuteCommand()
        {
            _dataProvider.Owner.EntityManager.RemoveEntity(_dataProvider.Owner);
            // Published after removal, so listeners receive an entity already gone from the
            // manager.
            _messageBus.Publish(new GameEntityRemovedMessage(this, _dataProvider.Owner));
        }

        protected override void AddTransferData(System.Collections.Generic.Dictionary<string, object> data)
        {
            // Uses the provider's Id, not Data.Id as the update command does.
            data.Add("instance_id", _dataProvider.Id);
        }
    }
}
