/*
 * Extends entity creation for placement from an inventory slot. It finds grounds whose
 * occupied-cell bounds intersect the new entity's, and on execution takes one item from the slot
 * and marks those grounds occupied. The transfer data also carries the slot id and ground ids.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Grounds.EntityModules;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Park.Commands
{
    
    public class CreateEntityFromInventoryCommand : CreateEntityCommand
    {
        private IInventorySlot _updatedSlot;
        private IEnumerable<GameEntity> _grounds;
        private List<MongoId> _groundIds;

        public CreateEntityFromInventoryCommand(IInventorySlot slot, ParkObjectDataProvider entity, string sound = null) : base(entity, sound)
        {
            _updatedSlot = slot;            
            // This is a deferred LINQ query: each enumeration re-runs the bounds test against the
            // grounds present at that moment. The _groundIds list below is the snapshot taken now,
            // so the owner's spatial data must already be set.
            _grounds = ServiceLocator.Instance.GetService<IInstanceManager>().Current.EntityManager
                .GetEntitiesOfType(GameEntityTypeStone.GROUNDS)
                .Where(ground => ground.Spatial.OccupiedCells.Bounds.Intersects(entity.Owner.Spatial.OccupiedCells.Bounds));
            _groundIds = new List<MongoId>();
            foreach (GameEntity ground in _grounds)
            {
                _groundIds.Add((MongoId)ground.GetModule<ParkObjectDataProvider>().Id);
            }
        }

        protected override void ExecuteCommand()
        {
            // The base runs first, so the entity is active and the build is announced before the
            // slot is decremented.
            base.ExecuteCommand();
            IInventoryManager inventoryManager = ServiceLocator.Instance.GetService<IInventoryManager>();
            inventoryManager.RemoveFromSlot(_updatedSlot, 1);
            foreach (GameEntity ground in _grounds)
            {
                ground.GetModule<GroundDataProvider>().Occupied = true;
            }
        }

        protected override void AddTransferData(System.Collections.Generic.Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("slot_id", _updatedSlot.Id);
            data.Add("ground_ids", _groundIds);
        }
    }
}
