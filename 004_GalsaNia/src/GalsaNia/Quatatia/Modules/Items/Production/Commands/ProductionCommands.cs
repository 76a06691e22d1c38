/*
 * Holds two production commands. CancelProductionCommand empties a production slot, publishes
 * ProductionCanceledMessage and sends the slot and building ids. CreateProductionBuildingCommand
 * extends entity creation so that its payload also lists the ids of the building's production
 * slots.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Inventory.Commands;
using GalsaNia.Quatatia.Modules.Items.Production.Messages;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Commands;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Statistics;

namespace GalsaNia.Quatatia.Modules.Items.Production.Commands
{
    public class CancelProductionCommand : AbstractCommand
    {
        private readonly IProductionSlot _slot;
        
        public CancelProductionCommand(IProductionSlot slot)
        {
            _slot = slot;
        }

        /// <summary>
        /// Resets the same four slot fields as a collect does, but grants no XP or products. The
        /// message goes out after the reset, so listeners see the emptied slot.
        /// </summary>
        protected override void ExecuteCommand()
        {
            _slot.ProductConversion = null;
            _slot.ProductConversionId = null;
            _slot.CompletionTime = null;
            _slot.Quantity = 0;

            _messageBus.Publish(new ProductionCanceledMessage(this, _slot));
        }

        public override string CommandName
        {
            get { return "cancelProduction"; }
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // Unlike the other production commands, this one does not call base.AddTransferData,
            // so the payload holds only these two ids.
            data.Add("slot_id", _slot.Id);
            data.Add("building_instance_id", _slot.BuildingInstanceId);
        }
    }

    public class CreateProductionBuildingCommand : CreateEntityCommand
    {
        public CreateProductionBuildingCommand(string name, BuildingDataProvider entity, string sound = null) : base(entity, sound)
        {
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            // Casts the stored entity back to BuildingDataProvider to reach its production slots,
            // then maps each slot to its MongoId in list order.
            var slotIds = (_entity as BuildingDataProvider).Data.production_slots.ConvertAll<MongoId>(s => s.Id);
            data.Add("production_slot_ids", slotIds);
        }
    }
}
