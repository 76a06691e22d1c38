/*
 * Places an inventory animal into a given enclosure. Before the base inventory-to-entity creation
 * runs, the animal stores the enclosure's instance id and is registered as contained in the
 * enclosure. It also loses its fleeing and stroll behaviours and gains an in-enclosure behaviour.
 * Afterwards the "animals_placed" statistic rises by one, and the enclosure id is added to the
 * base transfer data.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Park;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Terrain;
using GalsaNia.Quatatia.Modules.Enclosures;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Agents.Behaviours;
using GalsaNia.Quatatia.Modules.Statistics;

namespace GalsaNia.Quatatia.Modules.Animals.Tame
{
    public class CreateAnimalInEnclosureCommand : CreateEntityFromInventoryCommand
    {
        private AnimalDataProvider _animal;
        private GameEntity _enclosure;

        public CreateAnimalInEnclosureCommand(IInventorySlot slot, AnimalDataProvider animal, GameEntity enclosure, string sound = null) : base(slot, animal, sound)
        {
            _animal = animal;
            _enclosure = enclosure;
        }

        protected override void ValidateExecution()
        {
            // Without an enclosure the command is never validated, so nothing runs or is sent.
            if (_enclosure != null)
            {
                base.ValidateExecution();
            }
        }

        protected override void ExecuteCommand()
        {
            _animal.Data.EnclosureInstanceId = _enclosure.GetModule<EnclosureDataProvider>().Id;
            _enclosure.GetModule<EnclosureContainerModule>().RegisterContainedEntity(_animal.Owner);

            // The wild animal's fleeing and stroll behaviours are swapped for one built from the
            // terrain service and this animal's data.
            _animal.Owner.GetModule<AgentModule>().RemoveBehaviour<FleeingBehaviour>();
            _animal.Owner.GetModule<AgentModule>().RemoveBehaviour<StrollBehaviour>();

            ITerrain terrain = ServiceLocator.Instance.GetService<ITerrain>();
            AnimalInEnclosureBehaviour inEnclosureBehaviour = new AnimalInEnclosureBehaviour(terrain, _animal);
            _animal.Owner.GetModule<AgentModule>().AddBehaviour(inEnclosureBehaviour);

            base.ExecuteCommand();

            // AnimalsPlacedCondition watches this statistic.
            _statistics.IncrementStat("animals_placed", 1);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            // This is the same EnclosureDataProvider id that ExecuteCommand stores on the animal.
            data.Add("enclosure_instance_id", _enclosure.GetModule<EnclosureDataProvider>().Id);
        }

        public override string CommandName {
            get {
                return "createAnimalInEnclosure";
            }
        }
    }
}
