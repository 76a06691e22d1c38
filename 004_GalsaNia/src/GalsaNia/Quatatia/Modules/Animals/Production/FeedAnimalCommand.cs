/*
 * Starts an animal's production by feeding it one item. The completion time becomes now plus the
 * production Duration, and one unit is taken from the used inventory slot. A sound plays and the
 * "animals_fed" statistic rises by one, which AnimalsFedCondition watches.
 */
using GalsaNia.Quatatia.Modules.Animals.Park;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Statistics;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
namespace GalsaNia.Quatatia.Modules.Animals.Production
{
    public class FeedAnimalCommand : AbstractCommand
    {
        private AnimalDataProvider _animal;
        private IInventorySlot _slot;
        private VOAnimalProduction _production;
        private IInventoryManager _inventory;

        public FeedAnimalCommand(AnimalDataProvider animal, IInventorySlot usedSlot, VOAnimalProduction production)
        {
            _animal = animal;
            _slot = usedSlot;
            _production = production;
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
        }

        public override string CommandName
        {
            get {
                return "feedAnimal";
            }
        }

        protected override void ExecuteCommand()
        {
            // Overwrites any completion time already set, so feeding again restarts the timer from
            // now.
            _animal.Data.CompletionTime = EpochTime.FromDelta(_production.Duration);

            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("feed_animal");
            _inventory.RemoveFromSlot(_slot, 1);

            _statistics.IncrementStat("animals_fed", 1);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // Only the animal id and the slot id go into the transfer data.
            data.Add("animal_id", _animal.Id);
            data.Add("slot_id", _slot.Id);
        }
    }
}
